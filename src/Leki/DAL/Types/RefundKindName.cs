/*
 * Holds a refund kind's id with its full and short name, all set by the constructor and settable
 * afterwards.
 */
namespace torteNia.DAL.Types
{
    public class RefundKindName
    {
        public RefundKindName(int id, string name, string nameShort)
        {
            Id = id;
            Name = name;
            NameShort = nameShort;
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public string NameShort { get; set; }
    }
}
