using ComponentFactory.Krypton.Toolkit;

namespace torteNia.UI.Controls
{
    /// <summary>
    /// A button of the toolbar that opens its menu.
    /// </summary>
    public class MenuDropButton : KryptonDropButton
    {
    }
}
