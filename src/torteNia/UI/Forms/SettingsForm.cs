/*
 * Loads the current settings into the controls when the form is built and exposes the user's
 * choices as read-only properties. The form itself writes nothing back.
 */
using System;
using ComponentFactory.Krypton.Toolkit;
using torteNia.DAL.Types;
using torteNia.Properties;
using torteNia.Utils;

namespace torteNia.UI.Forms
{
    /// <summary>
    /// Ustawienia programu; zapisuje je MainForm po zamknięciu okna przyciskiem OK.
    /// </summary>
    public partial class SettingsForm : KryptonForm
    {
        /// <summary>
        /// Items are added in this array's order, so a combo index maps straight to the enum member
        /// at that index.
        /// </summary>
        private readonly MedsListType[] listTypes = (MedsListType[])Enum.GetValues(typeof(MedsListType));

        public SettingsForm()
        {
            InitializeComponent();

            foreach (MedsListType listType in listTypes)
            {
                findInComboBox.Items.Add(EnumDescription.GetDescription(listType));
            }

            verticalRadioButton.Checked = Settings.Default.IsLayoutVertical;
            // Each pair of radio buttons is set to opposite values from one bool.
            horizontalRadioButton.Checked = !Settings.Default.IsLayoutVertical;
            gridRadioButton.Checked = Settings.Default.UseGrid;
            htmlRadioButton.Checked = !Settings.Default.UseGrid;
            // Enum.Parse throws if FindIn names no member.
            findInComboBox.SelectedIndex = Array.IndexOf(listTypes, (MedsListType)Enum.Parse(typeof(MedsListType), Settings.Default.FindIn));
            newWindowCheckBox.Checked = Settings.Default.ShowDescriptionInNewWindow;
        }

        public bool IsLayoutVertical
        {
            get { return verticalRadioButton.Checked; }
        }

        public bool UseGrid
        {
            get { return gridRadioButton.Checked; }
        }

        /// <summary>
        /// Nazwa wartości MedsListType indeksu, który przeszukuje zakładka wyszukiwania.
        /// </summary>
        public string FindIn
        {
            // An item must be selected, because index -1 would throw. ToString gives the member
            // name that Enum.Parse reads back.
            get { return listTypes[findInComboBox.SelectedIndex].ToString(); }
        }

        public bool ShowDescriptionInNewWindow
        {
            get { return newWindowCheckBox.Checked; }
        }
    }
}
