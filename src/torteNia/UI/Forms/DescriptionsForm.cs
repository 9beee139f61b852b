/*
 * Shows one description in a web browser control. The type picks the title and which manager call
 * builds the HTML: substance descriptions come from the list item, item and short ones from the
 * item info. The title is set in the constructor and the text on Load.
 */
using System;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using torteNia.DAL.Managers;
using torteNia.DAL.Types;
using torteNia.Properties;

namespace torteNia.UI.Forms
{
    /// <summary>
    /// Okno z jednym opisem: substancji, preparatu albo skrócony opis preparatu.
    /// </summary>
    public partial class DescriptionsForm : KryptonForm
    {
        private readonly SubstAndItemInfo item;
        /// <summary>
        /// This is supplied by the caller, or it is the shared manager from AppContext when the
        /// three-argument constructor is used.
        /// </summary>
        private readonly IMedsManager manager;
        private readonly MedsListItem medItem;
        private readonly DescriptionType type;

        /// <summary>
        /// Opis otwierany z panelu (ShowDescriptionForSubst).
        /// </summary>
        /// <param name="inNewWindow">Wywołujący podaje true, bo opis ma się pokazać w osobnym oknie;
        /// to okno zawsze jest osobnym oknem, więc wartość niczego nie zmienia.</param>
        public DescriptionsForm(SubstAndItemInfo item, IMedsManager manager, MedsListItem medItem, DescriptionType type, bool inNewWindow)
        {
            InitializeComponent();

            this.item = item;
            this.manager = manager;
            this.medItem = medItem;
            this.type = type;

            this.Text = GetTitle();
        }

        /// <summary>
        /// Opis preparatu (ShowDescriptionForMed).
        /// </summary>
        public DescriptionsForm(SubstAndItemInfo item, MedsListItem medItem, DescriptionType type)
            : this(item, AppContext.GetMedsManager(), medItem, type, true)
        {
        }

        private string GetTitle()
        {
            switch (type)
            {
                // Substance titles come from the list entry's text and the others from the item's
                // name; ITEM falls through to the default.
                case DescriptionType.SUBST:
                    return "Opis substancji: " + medItem.Text;
                case DescriptionType.SHORT:
                    return "Skrócony opis preparatu: " + item.Name;
                default:
                    return "Opis preparatu: " + item.Name;
            }
        }

        private string GetDescription()
        {
            switch (type)
            {
                case DescriptionType.SUBST:
                    // A list text holding " + ", such as "A + B", is asked for as SUBSTDEPENDS,
                    // and any other text as SUBST.
                    return manager.GetSubstDescription(medItem.SubstId,
                        medItem.Text.Contains(" + ") ? MedsItemType.SUBSTDEPENDS : MedsItemType.SUBST);
                case DescriptionType.SHORT:
                    return manager.GetItemShortDescription(item.ItemShortDescIdx, item.Name);
                default:
                    // The full item description also gets the vertical layout setting, read when
                    // the form loads.
                    return manager.GetItemDescription(item.ItemId, item.NamePl, item.ItemShortDescIdx, Settings.Default.IsLayoutVertical);
            }
        }

        private void DescriptionsForm_Load(object sender, EventArgs e)
        {
            // The returned text goes in as markup inside a bare html and body, so any tags in it
            // render.
            this.webBrowser1.DocumentText = "<html><body>" + GetDescription() + "</body></html>";
        }
    }

    public enum DescriptionType { SUBST, ITEM, SHORT };
}
