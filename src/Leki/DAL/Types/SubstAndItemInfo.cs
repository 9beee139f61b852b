/*
 * Holds one substance and one of its items as a flat, serializable set of settable properties. It
 * is filled either all at once by the full constructor or one property at a time after the empty
 * one. Nothing here reads or checks the values.
 */
using System;
using System.Collections.Generic;
using torteNia.DAL.Types;

namespace torteNia.DAL.Types
{
    /// <summary>
    /// Class for easy access to item and subst info to pass arround
    /// don`t use it for datetabase operations (due to different names in db for id`s)
    /// </summary>
    [Serializable]
    public class SubstAndItemInfo
    {

        /// <summary>
        /// Copies each argument into its property: hasItemDescription goes to
        /// HasItemShortDescription and itemDescId to ItemShortDescIdx. Dosage, OwnMed and IsPsycho
        /// take no argument and start as an empty string, false and false. The seeAlsoList
        /// reference is stored as given, so later changes to that list show through SeeAlsoList.
        /// </summary>
        public SubstAndItemInfo(int substId, string namePl, string nameIn, string nameLa, string synonims, string itemSklad,
            MedsItemType type, bool hasSubstDescription, bool hasItemDescription, List<MedsListItem> seeAlsoList, int itemDescId,
            int itemId, string name, string box, string dose, string form, int lz, string rp)
        {
            ItemId = itemId;
            SubstId = substId;
            NamePl = namePl;
            NameIn = nameIn;
            NameLa = nameLa;
            Synonims = synonims;
            ItemSklad = itemSklad;
            Type = type;
            HasSubstDescription = hasSubstDescription;
            HasItemShortDescription = hasItemDescription;
            ItemShortDescIdx = itemDescId;
            SeeAlsoList = seeAlsoList;
            Name = name;
            Dose = dose;
            Box = box;
            Form = form;
            Dosage = string.Empty;
            OwnMed = false;
            RP = rp;
            LZ = lz;
            IsPsycho = false;
        }

        /// <summary>
        /// Leaves every property at its default: strings and SeeAlsoList null, numbers zero, flags
        /// false. So Dosage is null here rather than the empty string the full constructor sets.
        /// </summary>
        public SubstAndItemInfo()
        { }

        public int ItemId { get; set; }
        public int SubstId { get; set; }
        public string NamePl { get; set; }
        public string NameIn { get; set; }
        public string NameLa { get; set; }
        public string Synonims { get; set; }
        public string ItemSklad { get; set; }
        public MedsItemType Type { get; set; }
        public bool HasSubstDescription { get; set; }
        public bool HasItemShortDescription { get; set; }
        public int ItemShortDescIdx { get; set; }
        public List<MedsListItem> SeeAlsoList { get; set; }
        public string Name { get; set; }
        public string Dose { get; set; }
        public string Box { get; set; }
        public string Form { get; set; }
        public string Dosage { get; set; }
        public bool OwnMed { get; set; }
        public int LZ { get; set; }
        public string RP { get; set; }
        public bool IsPsycho { get; set; }
    }
}
