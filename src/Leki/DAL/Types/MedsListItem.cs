using System;

namespace torteNia.DAL.Types
{
    /// <summary>
    /// An entry of an index list, ordered by its text.
    /// </summary>
    [Serializable]
    public class MedsListItem : IComparable<MedsListItem>
    {
        public MedsListItem(int id, string text, MedsItemType type, int substId)
            : this(id, text, type, substId, string.Empty)
        {
        }

        public MedsListItem(int id, string text, MedsItemType type, int substId, string atcDesc)
        {
            Id = id;
            Text = text;
            Type = type;
            SubstId = substId;
            AtcDesc = atcDesc;
        }

        public int Id { get; set; }
        public string Text { get; set; }
        public MedsItemType Type { get; set; }
        public int SubstId { get; set; }
        public string AtcDesc { get; set; }

        /// <summary>
        /// Orders by Text under the current culture. The filtering and merging in
        /// AbstractMedsManager rely on this order. other must not be null.
        /// </summary>
        public int CompareTo(MedsListItem other)
        {
            return string.Compare(Text, other.Text, StringComparison.CurrentCulture);
        }

        public override string ToString()
        {
            return Text;
        }
    }

    /// <summary>
    /// SUBSTDEPENDS marks a combined substance. OTHER is used for firms, groups and ATC entries,
    /// which carry SubstId -1.
    /// </summary>
    public enum MedsItemType { TRADENAME, SUBST, SUBSTDEPENDS, OTHER }
    public enum MedsListType {
        [System.ComponentModel.Description("Indeks uniwersalny")]
        UNI,
        [System.ComponentModel.Description("Indeks nazw handlowych")]
        NH,
        [System.ComponentModel.Description("Indeks nazw międzynarodowych")]
        NM,
        [System.ComponentModel.Description("Indeks ATC")]
        ATC,
        [System.ComponentModel.Description("Indeks grup farmakoterapeutycznych")]
        GF,
        [System.ComponentModel.Description("Indeks firm")]
        FF
    }
}
