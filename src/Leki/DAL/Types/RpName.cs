/*
 * Holds an Rp entry's id with its full name, short name and info text, all set by the constructor
 * and settable afterwards.
 */
namespace torteNia.DAL.Types
{
    public class RpName
    {
        public RpName(int id, string name, string nameShort, string nameInfo)
        {
            Id = id;
            Name = name;
            NameShort = nameShort;
            NameInfo = nameInfo;
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public string NameShort { get; set; }
        public string NameInfo { get; set; }
    }
}
