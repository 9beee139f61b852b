/*
 * Holds one banner: its id, a drug names text, the substance ids it applies to, and an image
 * decoded from raw bytes through the write-only ImageSetter.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace torteNia.DAL.Types
{
    /// <summary>
    /// A banner for doctors, shown for the substances it names.
    /// </summary>
    public class Banner
    {
        private readonly List<int> substId = new List<int>();

        public int Id { get; set; }

        public string DrugNames { get; set; }

        public List<int> SubstId
        {
            get { return substId; }
        }

        public int SubstIdSetter
        {
            // Each assignment appends one id, so a banner for three substances takes three sets,
            // and duplicates are kept.
            set { substId.Add(value); }
        }

        public byte[] ImageSetter
        {
            set { Image = Image.FromStream(new MemoryStream(value)); }
        }

        public Image Image { get; private set; }
    }
}
