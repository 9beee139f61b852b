using ComponentFactory.Krypton.Toolkit;

namespace torteNia.UI.Controls
{
    /// <summary>
    /// A button of the toolbar.
    /// </summary>
    public class MenuButton : KryptonButton
    {
    }
}
