/*
 * Caches medicine dictionaries read through a database connection that a derived class supplies,
 * and answers lookups for a medicine browser. The Cache* methods fill sorted lists of substances,
 * trade names, firms and pharmacological groups, prescription and refund name maps, an ATC code
 * tree, and two maps between combination substances and their components. MergeUniList then
 * interleaves the sorted substance and trade-name lists into one combined list, and GetFullList
 * and GetFilteredList serve these lists by prefix. A selected entry goes through setFilter into
 * the SQL of GetGridItemsForMedListItem, while GetItem and the description methods run further
 * queries and assemble HTML through getBottomItemDesc. Close empties all cached lists,
 * dictionaries and the ATC tree's children, so the Cache* methods must run again before lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Common;
using System.Text;
using torteNia.DAL.Types;
using System.Windows.Forms;
using System.Globalization;
using torteNia.Utils;

namespace torteNia.DAL.Managers
{
    /// <summary>
    /// Base for database-specific managers: derived classes assign conn, and everything here works
    /// through DbConnection, DbCommand and DbDataReader, so the SQL text must suit the provider
    /// they choose. Every cache is an instance field filled in place, so one instance holds one
    /// loaded snapshot of the data until Close clears it.
    /// </summary>
    public abstract class AbstractMedsManager :IMedsManager
    {
        protected DbConnection conn; //klasy pochodne powinny implementować odpowiednie obiekty

        /// <summary>
        /// Schema version that UpdateVersion writes into the version table whenever the stored
        /// number is lower; a higher stored number is left alone.
        /// </summary>
        protected const int REQUIRED_VERSION = 1;

        /// <summary>
        /// Version number last read by UpdateVersion; it is reset to 0 before each read, so it
        /// stays 0 when the version table has no rows.
        /// </summary>
        protected int DB_VERSION;

        /// <summary>
        /// Set by CacheCommons from the version table; DateTime.MinValue means no value was stored,
        /// while a failed read leaves the current local time instead.
        /// </summary>
        protected DateTime _lastUpdate = DateTime.MinValue;

        /// <summary>
        /// Raw lasttimestamp value from the version table, 0 when the column is null;
        /// GetLastTimestamp returns it unchanged.
        /// </summary>
        protected long _lastTimestamp;

        protected string connectionString = "";

        /// <summary>
        /// Single buffer reused by GetFilteredList: each filtered call clears it and returns this
        /// same instance, so a caller holding an earlier result sees it change on the next call.
        /// </summary>
        protected List<MedsListItem> filteredList = new List<MedsListItem>();
        /// <summary>
        /// Firms with gabon = 1, re-sorted after loading because the FF filter stops its scan early
        /// on the assumption that the list ascends by text.
        /// </summary>
        protected List<MedsListItem> firms = new List<MedsListItem>();
        /// <summary>
        /// Root of the ATC tree built by CacheATC and handed out by GetAtcTree; Close removes only
        /// its children, so a root reference held by a caller stays usable across reloads.
        /// </summary>
        protected TreeNode indeksATC = new TreeNode("INDEKS ATC");
        /// <summary>
        /// Substance entries under their name_in text, kept only where it differs from name_pl;
        /// sorted, and merged into uniList together with substs.
        /// </summary>
        protected List<MedsListItem> mSubsts = new List<MedsListItem>();
        /// <summary>
        /// Flat copy of every ATC row as "code - name", used by ATC filtering, which matches either
        /// the start of that text or the name anywhere.
        /// </summary>
        protected List<MedsListItem> atcItems = new List<MedsListItem>();
        /// <summary>
        /// Pharmacological groups shown by their plural name; the SQL orders them by the singular
        /// name, so this list is not in text order and its filter scans it fully.
        /// </summary>
        protected List<MedsListItem> pharmaGroups = new List<MedsListItem>();
        /// <summary>
        /// Prescription category names keyed by rp_names._id; the grid shows NameShort, while
        /// GetItemDescription and GetRPDescription turn it back into NameInfo.
        /// </summary>
        protected Dictionary<int, RpName> rpNames = new Dictionary<int, RpName>();
        /// <summary>
        /// Refund kind names keyed by refund_kind; GetGridItemsForMedListItem reads this with the
        /// indexer, so a refund row whose kind is absent here throws KeyNotFoundException.
        /// </summary>
        protected Dictionary<int, RefundKindName> refundKindNames = new Dictionary<int, RefundKindName>();
        /// <summary>
        /// Keyed by a component substance id: the combination substances that contain it, each
        /// typed SUBSTDEPENDS. Used to widen filters and to list related combinations.
        /// </summary>
        protected Dictionary<int, List<MedsListItem>> substContained = new Dictionary<int, List<MedsListItem>>();
        /// <summary>
        /// Keyed by a combination substance id: its component substances, each typed SUBST; GetItem
        /// shows these as the related entries of a combination.
        /// </summary>
        protected Dictionary<int, List<MedsListItem>> substDepends = new Dictionary<int, List<MedsListItem>>();

        /// <summary>
        /// Substances under name_pl, typed SUBSTDEPENDS when the name contains " + ".
        /// </summary>
        protected List<MedsListItem> substs = new List<MedsListItem>();
        /// <summary>
        /// Trade names with the substance id of their items; a trade name used by items of several
        /// substances appears once per substance.
        /// </summary>
        protected List<MedsListItem> tradeNames = new List<MedsListItem>();
        /// <summary>
        /// Combined sorted list built by MergeUniList from substs, mSubsts and tradeNames, served
        /// for MedsListType.UNI.
        /// </summary>
        protected List<MedsListItem> uniList = new List<MedsListItem>();

        /// <summary>
        /// Only stores the string; conn is left to the derived class, which must create it before
        /// the ConnectionString setter or any query runs.
        /// </summary>
        public AbstractMedsManager(string _connectionString)
        {
            connectionString = _connectionString;


        }

        /// <summary>
        /// Leaves connectionString empty; a later ConnectionString assignment or the derived class
        /// supplies it.
        /// </summary>
        public AbstractMedsManager() { }

        /// <summary>
        /// Setting the property also pushes the value into conn, so conn must already exist when it
        /// is assigned.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                return connectionString;
            }
            set
            {
                connectionString = value;
                conn.ConnectionString = connectionString;
            }
        }

        /// <summary>
        /// Returns the product characteristics link built from the item id, but only when the
        /// refunds table has at least one row for that item. Otherwise, or when the query fails
        /// (the error is logged), it returns an empty string, which GetItemDescription takes as no
        /// link row.
        /// </summary>
        private string GetUrl(int itemId)
        {
            try
            {
                CheckConnection(conn);
                using(var command = conn.CreateCommand())
                {
                    command.CommandText = "select count(*) COUN from refunds where ITEM_IDX = " + itemId;
                    using (var reader = command.ExecuteReader())
                        if (reader.Read()) 
                            if(Convert.ToInt32(reader["COUN"]) > 0)
                                return string.Format(@"http://www.publisher.example/chpl.php?id={0}", itemId);
                        

                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "Error in AbstractMedsManager.GetUrl");
                
            }
            return string.Empty;

        }

        /// <summary>
        /// Reads the first row of the version table and, if its number is below REQUIRED_VERSION,
        /// rewrites it inside a transaction. The reader is disposed before BeginTransaction, so no
        /// reader is open on the connection while the update runs. A failed update is rolled back
        /// and the exception swallowed, and DB_VERSION keeps the number that was read, not the one
        /// written.
        /// </summary>
        public virtual void UpdateVersion() {
            DB_VERSION = 0;
            using (var command = conn.CreateCommand())
            {

                command.CommandText = "select * from version";
                using (var reader = command.ExecuteReader())
                {

                    if (reader.Read())
                    {
                        DB_VERSION = Convert.ToInt32(reader["version_no"]);
                    }

                }
                
            }

            if (DB_VERSION < REQUIRED_VERSION)
            {
                var trans = conn.BeginTransaction();
                try
                {
                    // Writes REQUIRED_VERSION directly rather than stepping up by one, so any
                    // lower stored number goes straight to the required one; for example a stored
                    // 0 with a required 1 becomes 1 and is committed.
                    updateVersionNumber(REQUIRED_VERSION, trans);
                    trans.Commit();
                }
                catch (Exception)
                {
                    trans.Rollback();
                }
            }
        }

        /// <summary>
        /// Rewrites version_no on every row of the version table, since the statement has no WHERE
        /// clause; the command is enlisted in tran so it commits or rolls back together with the
        /// caller's transaction.
        /// </summary>
        internal virtual void updateVersionNumber(int version, DbTransaction tran)
        {
            using (var command = conn.CreateCommand())
            {
                command.Transaction = tran;
                command.CommandText = "update version set version_no = " + version;
                command.ExecuteNonQuery();
            }

        }

        /// <summary>
        /// Name of the decree with the highest _id, taken from the first row of the descending
        /// query; "-" when the table is empty or the query throws, with nothing logged.
        /// </summary>
        public string GetLastDecreeDescription() {
            string decree = "-";
            
            try
            {
                using (var command = conn.CreateCommand())
                {

                    command.CommandText = "select * from decrees order by _id desc";
                    using (var reader = command.ExecuteReader())
                    {

                        if (reader.Read())
                        {
                            decree = Convert.ToString(reader["name"]);
                            return decree;
                        }

                    }

                }
            }
            catch (Exception) { 
            
            }
            return decree;
        }

        /// <summary>
        /// Same query as GetLastDecreeDescription, returning the highest _id itself; 0 for an empty
        /// table or for any error.
        /// </summary>
        public int GetLastDecree()
        {
            int decree = 0;
            try
            {
                using (var command = conn.CreateCommand())
                {

                    command.CommandText = "select * from decrees order by _id desc";
                    using (var reader = command.ExecuteReader())
                    {

                        if (reader.Read())
                        {
                            decree = Convert.ToInt32(reader["_id"]);
                            return decree;
                        }

                    }

                }
            }
            catch (Exception) { 
            
            }

            return decree;
        }
        public DateTime GetLastUpdate()
        {
            return _lastUpdate;
        }

        /// <summary>
        /// Opens the connection the derived class created; DbConnection.Open throws
        /// InvalidOperationException when it is already open, unlike CheckConnection, which opens
        /// only a closed connection.
        /// </summary>
        public virtual void CreateContext(string server, string user, string passwd)
        {

            

            conn.Open();
           
        }
  
        /// <summary>
        /// Loads the last-update time and timestamp from the first version row. lastupdate is
        /// stored as text and must match "yyyy-MM-dd HH:mm:ss" exactly under the invariant culture;
        /// any other format makes ParseExact throw and lands in the catch. When the table has no
        /// row, both fields keep their earlier values.
        /// </summary>
        public virtual void CacheCommons()
        {
            

            try
            {

                using (var command = conn.CreateCommand())
                {
                    command.CommandText = "select * from version";
                    using (var reader = command.ExecuteReader())
                    {


                        if (reader.Read())
                        {
                            if (reader["lastupdate"] != DBNull.Value)
                                this._lastUpdate = DateTime.ParseExact(Convert.ToString(reader["lastupdate"]), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                            else this._lastUpdate = DateTime.MinValue;
                            // The timestamp is handled separately from the date, so a null in
                            // either column resets only that one field, to 0 or MinValue.
                            if (reader["lasttimestamp"] != DBNull.Value)
                                this._lastTimestamp = Convert.ToInt64(reader["lasttimestamp"]);
                            else this._lastTimestamp = 0;
                        }



                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the last-update time falls back to the current local time rather than
                // MinValue, and _lastTimestamp keeps whatever it held before.
                this._lastUpdate = DateTime.Now;
                Logger.LogError(ex, "Exception in AbstractMedsManager.CacheCommons()");
            }


        }

        /// <summary>
        /// Reads every combination and component pair from substdepends where both substances have
        /// gabon = 1 and records it twice: under the component in substContained as a SUBSTDEPENDS
        /// entry for the combination, and under the combination in substDepends as a SUBST entry
        /// for the component. Both entries carry name_in as text and their own id as SubstId.
        /// Nothing is cleared first, so calling this again without Close adds duplicate entries.
        /// </summary>
        public virtual void CacheSubstDepends()
        {



            using (var command = conn.CreateCommand())
            {
                int subsid = 0;
                int containId = 0;
                string substName, containName;

                command.CommandText = @"SELECT sb.subst_idx,sb.contain_idx,s1.name_in AS namesub,s2.name_in AS namecontain FROM substdepends sb
                                        JOIN substs s1 ON sb.subst_idx = s1._id
                                        JOIN substs s2 ON sb.contain_idx = s2._id WHERE s1.gabon = 1 AND s2.gabon = 1";

                using (var reader = command.ExecuteReader())
                {

                    while (reader.Read())
                    {
                        subsid = Convert.ToInt32(reader["subst_idx"]);
                        containId = Convert.ToInt32(reader["contain_idx"]);
                        substName = Convert.ToString(reader["namesub"]);
                        containName = Convert.ToString(reader["namecontain"]);

                        // A list is created the first time its key appears, so every key present
                        // holds at least one entry.
                        if (!substContained.ContainsKey(containId))
                            substContained[containId] = new List<MedsListItem>();

                        if (!substDepends.ContainsKey(subsid))
                            substDepends[subsid] = new List<MedsListItem>();

                        substContained[containId].Add(new MedsListItem(subsid, substName, MedsItemType.SUBSTDEPENDS, subsid));
                        substDepends[subsid].Add(new MedsListItem(containId, containName, MedsItemType.SUBST, containId));

                    }

                }



            }
        }

        /// <summary>
        /// Fills four caches through one command object: pharmacological groups, firms,
        /// prescription category names and refund kind names. Each block swaps in new CommandText,
        /// and each reader is disposed before the next ExecuteReader, so only one reader is open at
        /// a time. Unlike the other Cache methods it is not virtual.
        /// </summary>
        public void CacheOther()
        {
            using (var command = conn.CreateCommand())
            {

                MedsItemType MedItemType = MedsItemType.OTHER;


                command.CommandText = "select _id, name, name_plural from pharmagrps where gabon = 1 order by name";


                using (var reader = command.ExecuteReader())
                {

                    while (reader.Read())
                    {


                        // SubstId is -1 because a group is not a substance; setFilter resolves a
                        // group entry to its substances through descs_pg instead.
                        pharmaGroups.Add(new MedsListItem(Convert.ToInt32(reader["_id"]), StringUtils.ReplaceSymbols(Convert.ToString(reader["name_plural"])), MedItemType, -1));


                    }

                }



                MedItemType = MedsItemType.OTHER;


                command.CommandText = "select _id, name from firms where gabon = 1 order by name";


                using (var reader = command.ExecuteReader())
                {

                    while (reader.Read())
                    {


                        firms.Add(new MedsListItem(Convert.ToInt32(reader["_id"]), Convert.ToString(reader["name"]), MedItemType, -1));


                    }

                }
                // MergeUniList does not use firms; the sort serves only the FF case of
                // GetFilteredList, whose early stop needs the list in ascending order.
                firms.Sort();

                command.CommandText = "select _id, name, name_short, name_info from rp_names order by _id";


                using (var reader = command.ExecuteReader())
                {

                    while (reader.Read())
                    {
                        int rpNameCode = Convert.ToInt32(reader["_id"]);

                        try
                        {
                            // The first row for an _id wins; a row that fails conversion is logged
                            // and skipped, and the loading continues with the next row.
                            if (!rpNames.ContainsKey(rpNameCode))
                                rpNames.Add(rpNameCode, new RpName(rpNameCode, Convert.ToString(reader["name"]),
                                    Convert.ToString(reader["name_short"]),
                                    reader["name_info"] != DBNull.Value ? Convert.ToString(reader["name_info"]) : ""
                                    ));
                        }
                        catch (Exception ex)
                        {

                            Logger.LogError(ex, "Exception in AbstractMedsManager.CacheOther()");
                        }

                    }

                }
                //refund kind names
                command.CommandText = "select _id, name, shortname from refund_kind_names order by _id";

                using (var reader = command.ExecuteReader())
                {

                    while (reader.Read())
                    {
                        int refundCode = Convert.ToInt32(reader["_id"]);

                        try
                        {
                            // Same first-row-wins and log-and-continue handling as for rp_names;
                            // GetGridItemsForMedListItem later looks these up by refund_kind and
                            // shows them as "NameShort - Name".
                            if (!refundKindNames.ContainsKey(refundCode))
                                refundKindNames.Add(refundCode, new RefundKindName(refundCode, Convert.ToString(reader["name"]),
                                    Convert.ToString(reader["shortname"])
                                    ));
                        }
                        catch (Exception ex)
                        {

                            Logger.LogError(ex, "Exception in AbstractMedsManager.CacheOther()");
                        }

                    }

                }

            }           

        }

        /// <summary>
        /// Loads one entry per distinct pair of trade name and substance among items with gabon =
        /// 1, with the optional suffix appended after a space. Example: name "Abc" with name_sufix
        /// "forte" gives "Abc forte", and a null suffix gives just "Abc". SubstId carries the
        /// item's substance, which setFilter uses when a trade name is selected.
        /// </summary>
        public virtual void CacheTradeNames()
        {

            using (var command = conn.CreateCommand())
            {

                string suffix = "";
                MedsItemType MedItemType = MedsItemType.TRADENAME;


                command.CommandText = "select distinct t._id,name,name_sufix,name_sort,subst_idx from tradenames t,items i where i.gabon=1 and tradename_idx=t._id order by name,name_sort";


                using (var reader = command.ExecuteReader())
                {

                    while (reader.Read())
                    {



                        if (reader["name_sufix"] != DBNull.Value)
                            suffix = " " + Convert.ToString(reader["name_sufix"]);
                        else
                            suffix = "";
                        string name = StringUtils.ReplaceSymbols(Convert.ToString(reader["name"])) + StringUtils.ReplaceSymbols(suffix);
                        tradeNames.Add(new MedsListItem(Convert.ToInt32(reader["_id"]), name, MedItemType, Convert.ToInt32(reader["subst_idx"])));

                    }

                }

                // MergeUniList and GetFilteredList expect this list in MedsListItem order, which
                // the SQL ordering by name and name_sort is not relied on to give.
                tradeNames.Sort();


            }



        }

        /// <summary>
        /// Builds the ATC tree from rows ordered by code, placing each node by comparing its code
        /// length with the previous one: a longer code becomes a child of the previous node, an
        /// equal one its sibling, and a shorter one goes under the ancestor remembered for its
        /// length. tmp_nodel1, tmp_nodel2 and tmp_nodel3 remember the parents for codes of length
        /// 2-3, 4 and 5. The same rows also fill atcItems as a flat list.
        /// </summary>
        public void CacheATC()
        {
            using (var command = conn.CreateCommand())
            {
                MedsItemType MedItemType = MedsItemType.OTHER;


                string code_atc = "";
                string current_atc_code = "";
                TreeNode tmp_node = null;
                TreeNode tmp_nodel1 = null;
                TreeNode tmp_nodel2 = null;
                TreeNode tmp_nodel3 = null;

                TreeNode cur_node = indeksATC;

                command.CommandText = "select distinct _id,name,code from atc where gabon=1 order by code";


                using (var reader = command.ExecuteReader())
                {

                    while (reader.Read())
                    {

                        code_atc = Convert.ToString(reader["code"]).TrimEnd();

                        // Selects the remembered parent for a code of this length; only the
                        // shorter-code branch below uses it.
                        switch (code_atc.Length)
                        {
                            case 1:
                                tmp_node = indeksATC;
                                break;
                            case 2:
                            case 3:
                                tmp_node = tmp_nodel1;
                                break;
                            case 4:
                                tmp_node = tmp_nodel2;
                                break;
                            case 5:
                                tmp_node = tmp_nodel3;
                                break;
                        }

                        // The node shows "code - name", while its Tag holds an item whose text is
                        // the bare code, so setFilter accepts both that and the atcItems form.
                        TreeNode tmp = new TreeNode(code_atc + " - " + StringUtils.ReplaceSymbols(Convert.ToString(reader["name"])));
                        tmp.Tag = new MedsListItem(Convert.ToInt32(reader["_id"]), code_atc, MedItemType, -1, StringUtils.ReplaceSymbols(Convert.ToString(reader["name"])));


                        atcItems.Add(new MedsListItem(Convert.ToInt32(reader["_id"]), code_atc + " - " + StringUtils.ReplaceSymbols(Convert.ToString(reader["name"])), MedItemType, -1, StringUtils.ReplaceSymbols(Convert.ToString(reader["name"]))));


                        // Trace with codes A, A01, A01A, A01AA, A01AB, A02: A goes under the root;
                        // A01 goes under A and records A as tmp_nodel1; A01A goes under A01 and
                        // records tmp_nodel2; A01AA goes under A01A and records tmp_nodel3; A01AB
                        // has the same length, so it joins A01A through Parent; A02 is shorter, so
                        // it goes under tmp_nodel1, which is A.
                        if (code_atc.Length > current_atc_code.Length)
                        {
                            cur_node.Nodes.Add(tmp);

                            // Records the node being descended from as the parent for codes one
                            // level deeper; descending from a code of any other length records
                            // nothing.
                            switch (current_atc_code.Length)
                            {
                                case 1:
                                    tmp_nodel1 = cur_node;
                                    break;
                                case 2:
                                case 3:
                                    tmp_nodel2 = cur_node;
                                    break;
                                case 4:
                                    tmp_nodel3 = cur_node;
                                    break;
                            }

                            cur_node = tmp;
                            current_atc_code = code_atc;
                        }
                        else
                            if (code_atc.Length == current_atc_code.Length)
                            {
                                // Equal length means a sibling, so the node goes under the
                                // previous node's parent; a non-empty first code is always longer
                                // than the empty starting code, so the root's missing Parent is
                                // not used here.
                                cur_node.Parent.Nodes.Add(tmp);
                                cur_node = tmp;
                                current_atc_code = code_atc;
                            }
                            else
                            {
                                // A shorter code climbs back to the ancestor chosen by the switch
                                // above and becomes the deepest current node.
                                tmp_node.Nodes.Add(tmp);
                                cur_node = tmp;
                                current_atc_code = code_atc;
                            }



                    }

                }

            }
            

        }

        /// <summary>
        /// Reads substances with gabon = 1 into two lists: substs under name_pl, and mSubsts under
        /// name_in when that differs from name_pl. An entry is typed SUBSTDEPENDS when name_pl
        /// contains " + ", and the name_in entry takes its type from name_pl as well, so both names
        /// of one combination carry the same type. Example: name_pl "y" with name_in "x" gives
        /// entries in both lists, while equal names give only the substs entry.
        /// </summary>
        public virtual void CacheSubsts()
        {

            using (var command = conn.CreateCommand())
            {

                string text = "";
                string nameIn = "";
                MedsItemType type = MedsItemType.SUBST;


                command.CommandText = "select _id,name_pl,name_in from substs where gabon = 1 order by name_pl";


                using (var reader = command.ExecuteReader())
                {

                    while (reader.Read())
                    {

                        if (reader["name_pl"] != DBNull.Value)
                        {
                            text = Convert.ToString(reader["name_pl"]);
                            type = MedsItemType.SUBST;
                         
                            if (text.Contains(" + "))
                                type = MedsItemType.SUBSTDEPENDS;
                            substs.Add(new MedsListItem(Convert.ToInt32(reader["_id"]), StringUtils.ReplaceSymbols(text), type, Convert.ToInt32(reader["_id"])));
                        }
                        if (reader["name_in"] != DBNull.Value)
                        {
                            nameIn = Convert.ToString(reader["name_in"]);
                            type = MedsItemType.SUBST;

                            if (text.Contains(" + "))
                                type = MedsItemType.SUBSTDEPENDS;
                            if (nameIn != text)
                                mSubsts.Add(new MedsListItem(Convert.ToInt32(reader["_id"]), StringUtils.ReplaceSymbols(nameIn), type, Convert.ToInt32(reader["_id"])));
                        }

                    }

                    // Both lists must be sorted before MergeUniList, which walks them as sorted
                    // sequences.
                    substs.Sort();
                    mSubsts.Sort();



                }

            }

            
        }

        /// <summary>
        /// Rebuilds uniList with two sorted merges that use MedsListItem.CompareTo: first substs
        /// with mSubsts into pomList, then pomList with tradeNames. Each merge walks one list and,
        /// before adding each of its items, emits every pending item of the other list that
        /// compares lower, so on ties the walked list's item comes first. Nothing is produced when
        /// substs is empty. CacheSubsts and CacheTradeNames must have run first.
        /// </summary>
        public virtual void MergeUniList()
        {
            uniList.Clear();
            int i = 0;
            if (substs.Count > 0)
            {
                MedsListItem item = substs[0];
                List<MedsListItem> pomList = new List<MedsListItem>();
                foreach (var tmp in mSubsts)
                {

                    if (i < substs.Count)
                    {

                        // Example with substs [b, d] and mSubsts [a, c, e]: a is added at once; c
                        // first emits b; e emits d, which uses up substs; then e is added, giving
                        // [a, b, c, d, e].
                        while (tmp.CompareTo(item) > 0)
                        {
                            pomList.Add(item);
                            i++;

                            // Stops once substs is used up; the check above then skips this loop
                            // for the remaining mSubsts items.
                            if (i == substs.Count)
                                break;

                            item = substs[i];
                        }

                    }
                    pomList.Add(tmp);
                }
                // Appends the substs entries that compare higher than every mSubsts entry.
                for (; i < substs.Count; i++)
                    pomList.Add(substs[i]);


                //Właściwe mergowanie uniList
                i = 0;
                // pomList is never empty here, because it holds at least substs[0].
                item = pomList[0];

                foreach (var tmp in tradeNames)
                {


                    if (i < pomList.Count)
                    {

                        while (tmp.CompareTo(item) > 0)
                        {
                            // These three substance ids are left out of uniList on the substance
                            // side only; their trade names still go in, and setFilter narrows
                            // those trade names to their exact name.
                            if (item.SubstId == 4832 || item.SubstId == 4378 || item.SubstId == 3349)//hydrocortisonum + neomycinum + polymyxinum B albo ketoconazolum, betamethasonum + clotrimazolum albo: mometasonum , octanoas
                            {
                                //nie dodajemy
                            }
                            else uniList.Add(item);

                            i++;

                            if (i == pomList.Count)
                                break;

                            item = pomList[i];
                        }

                    }
                    uniList.Add(tmp);
                    
                }
                // Substance entries after the last trade name, with the same three ids left out.
                for (; i < pomList.Count; i++)
                    if (pomList[i].SubstId != 4832 && pomList[i].SubstId != 4378 && pomList[i].SubstId != 3349)
                        uniList.Add(pomList[i]);

                

            }

            
        }

        /// <summary>
        /// Returns the cached list objects themselves, not copies, so changes a caller makes show
        /// up in later lookups; a type with no case here, such as ATC, gets a new empty list.
        /// </summary>
        public List<MedsListItem> GetFullList(MedsListType type)
        {

            switch (type)
            {


                case MedsListType.UNI:
                    return uniList;

                case MedsListType.NM:
                    return mSubsts;

                case MedsListType.NH:
                    return tradeNames;

                case MedsListType.GF:
                    return pharmaGroups;

                case MedsListType.FF:
                    return firms;

                default:
                    return new List<MedsListItem>();

            }
        }

        /// <summary>
        /// Case-insensitive prefix filter over the cached lists; an empty filter falls back to the
        /// full list, and a null filter throws at the Length check. Results are gathered in the
        /// shared filteredList. List types without a case in the switch return null rather than an
        /// empty list.
        /// </summary>
        public List<MedsListItem> GetFilteredList(MedsListType type, string filter)
        {
            if (filter.Length == 0)
                return GetFullList(type);

            filteredList.Clear();


            switch (type)
            {


                case MedsListType.UNI:
                    {

                        foreach (var item in uniList)
                        {
                            // Early exit for sorted lists: once an entry compares above the filter
                            // followed by "żż", the scan treats every later entry as unable to
                            // match, which depends on the culture-sensitive string ordering.
                            // Example: filter "ab" stops at the first entry above "abżż", such as
                            // "ac…", while "abc" is still checked.
                            if (item.Text.ToLower().CompareTo(filter.ToLower() + "żż") > 0)
                                break;
                            if (item.Text.ToLower().StartsWith(filter.ToLower()))
                            {

                                filteredList.Add(item);
                                // For a plain substance, also adds the combinations that contain
                                // it, so typing a component's name brings up its combinations as
                                // well. A combination whose own text starts with the filter, or
                                // that is already in the results, is skipped.
                                if (item.Type == MedsItemType.SUBST && substContained.ContainsKey(item.SubstId))
                                {
                                    foreach (var outSubst in substContained[item.SubstId])
                                    {
                                        if (!outSubst.Text.ToLower().StartsWith(filter.ToLower()) && !filteredList.Contains(outSubst))
                                            filteredList.Add(outSubst);
                                    }
                                }
                                
                            }
                        }
                        return filteredList;
                    }

                case MedsListType.NM:
                    {

                        foreach (var item in mSubsts)
                        {
                            if (item.Text.ToLower().CompareTo(filter.ToLower() + "żż") > 0)
                                break;

                            if (item.Text.ToLower().StartsWith(filter.ToLower()))
                            {
                                filteredList.Add(item);
                            }
                                

                        }
                        return filteredList;
                    }

                case MedsListType.NH:
                    {

                        foreach (var item in tradeNames)
                        {
                            if (item.Text.ToLower().CompareTo(filter.ToLower() + "żż") > 0)
                              break;
                            if (item.Text.ToLower().StartsWith(filter.ToLower()))
                                filteredList.Add(item);
                        }
                        return filteredList;
                    }

                case MedsListType.GF:
                    {

                        foreach (var item in pharmaGroups)
                        {
                            // No early exit here, because pharmaGroups is not in text order.
                            if (item.Text.ToLower().StartsWith(filter.ToLower()))
                                filteredList.Add(item);
                        }
                        return filteredList;
                    }

                case MedsListType.FF:
                    {

                        foreach (var item in firms)
                        {
                            if (item.Text.ToLower().CompareTo(filter.ToLower() + "żż") > 0)
                              break;
                            if (item.Text.ToLower().StartsWith(filter.ToLower()))
                                filteredList.Add(item);
                        }
                        return filteredList;
                    }

                case MedsListType.ATC:
                    {

                        foreach (var item in atcItems)
                        {
                            // An ATC entry matches either by the start of "code - name" or by its
                            // name containing the filter, so a search works by code prefix or by
                            // any word of the name; every entry needs a non-null AtcDesc for
                            // ToLower.
                            if (item.Text.ToLower().StartsWith(filter.ToLower()) || item.AtcDesc.ToLower().Contains(filter.ToLower()))
                                filteredList.Add(item);
                        }
                        return filteredList;
                    }



            }

            // Reached only for list types without a case above.
            return null;
        }

        /// <summary>
        /// Fills items with one MedGridItem per package matching the selected entry. setFilter
        /// supplies the WHERE condition, and the query LEFT JOINs refunds and diseases, so a
        /// package appears on one row per refund entry, or on a single row with null refund
        /// columns. Rows come ordered by item id; the loop keeps the current grid item open while
        /// the id repeats, gathers refund prices per refund kind, and writes them into it when the
        /// id changes and once more after the loop. A null item leaves items empty; CacheOther must
        /// have run.
        /// </summary>
        public void GetGridItemsForMedListItem(ref List<MedGridItem> items, MedsListItem item, MedsListType type)
        {            
            
            items.Clear();


            if (item != null)
            {

                

                string filter = setFilter(item, type); //ustawia filter

                CheckConnection(conn);


                using (var command = conn.CreateCommand())
                {

                    string name = "";
                    string pakstr = "";
                    string form = "";
                    string retailPrice;
                    string rpstr = "";
                    string warn_id = "";
                    int LZ_val = -1;
                    string ABN_id = "";
                    int substId = 0;
                    int contentId = 0;
                    string substName = String.Empty;
                    int refundRate = 0;
                    int firmId = 0;
                    string refundDesc = "";
                    string rklistbaza = "";
                    string rklistR = "";
                    string rklistBN = "";
                    string rklist50 = "";
                    string rklistS = "";

                    string priceBstr = "";
                    string priceRstr = "";
                    string refPriceStr = "";
                    string priceBNstr = "";
                    string price50str = "";
                    string priceSstr = "";

                    // Starting value for MinPrice when a package has no retail price; it is reset
                    // to this for each new package.
                    double tag_price = 10000;


                    string SQL = "SELECT t.name,"
                            + " t.name_sufix, "
                            + " t.name_sort, "
                            + " t._id as tradename_id, "
                            + " i._id as item_id, "
                            + " f.name as form_name, "
                            + " i.dose, "
                            + " i.contents_idx, "
                            + " i.pack, "
                            + " i.retailprice, "
                            + " i.warning, "
                            + " i.ABN_st, "
                            + " i.RP_st, "
                            + " i.firm_idx, "
                            + " i.subst_idx, "
                            + " i.Lz, "
                            + " i.gabon, "
                            + " r.ref_price,"
                            + " r.refund_kind,"
                            + "r.disease_idx,"
                            + @"r.decree_idx, 
                               d.name as dis_name,
		                        d.indications_type,
                                s.name_pl,
                                s.psycho ,
                                c.name as contents 
                             FROM TRADENAMES t, ITEMS i, FORMS f JOIN SUBSTS s ON i.subst_idx = s._id LEFT JOIN REFUNDS r ON r.item_idx = i._id LEFT JOIN DISEASES d ON r.disease_idx = d._id LEFT JOIN CONTENTS c ON i.contents_idx = c._id " +
                            "WHERE i.tradename_idx = t._id and i.form_idx = f._id and " +
                            filter + " ORDER BY i._id";
                    
                    
                    
                    
                    command.CommandText = SQL;
              
                    using (var reader = command.ExecuteReader())
                    {

                        MedGridItem curItem = null;

                        while (reader.Read()) // wyciągam kolejne itemy
                        {

                            
                            int newItemId = Convert.ToInt32(reader["item_id"]);


                            // A new item id starts a new grid item; before that, the price strings
                            // gathered for the previous one are copied into it and every
                            // accumulator is reset, so refund rows never carry over between
                            // packages.
                            if (curItem == null || curItem.Id != newItemId) //kolejny po:
                            {
                                if (curItem != null)
                                {
                                    curItem.BPrice = priceBstr;
                                    curItem.BPriceDesc = rklistbaza;
                                    curItem.RPrice = priceRstr;
                                    curItem.RPriceDesc = rklistR;
                                    curItem.ThirdPrice = priceBNstr;
                                    curItem.ThirdPriceDesc = rklistBN;
                                    curItem.HalfPrice = price50str;
                                    curItem.HalfPriceDesc = rklist50;
                                    curItem.SPrice = priceSstr;
                                    curItem.SPriceDesc = rklistS;
                                    priceSstr = "";
                                    rklistS = "";
                                    refundDesc = "";
                                    price50str = "";
                                    priceBNstr = "";
                                    priceRstr = "";
                                    priceBstr = "";
                                    rklist50 = "";
                                    rklistBN = "";
                                    rklistR = "";
                                    rklistbaza = "";
                                    tag_price = 10000;
                                    refundRate = 0;
                                    refPriceStr = "";
                                }

                                // Trade name plus suffix; the second TrimEnd also drops the
                                // trailing space left when the suffix is empty or null.
                                name = Convert.ToString(reader["NAME"]);
                                name = name.TrimEnd();
                                name = name + " " + Convert.ToString(reader["NAME_SUFIX"]);
                                name = name.TrimEnd();

                                pakstr = Convert.ToString(reader["PACK"]);
                                pakstr = pakstr.TrimEnd();

                                substId = Convert.ToInt32(reader["SUBST_IDX"]);
                                substName = Convert.ToString(reader["NAME_PL"]);
                                form = Convert.ToString(reader["FORM_NAME"]);

                                int currentItemId = Convert.ToInt32(reader["ITEM_ID"]);

                                // A null contents id becomes 0; GetItem skips its contents query
                                // for ids at or below 0.
                                contentId = reader["CONTENTS_IDX"] != DBNull.Value ? Convert.ToInt32(reader["CONTENTS_IDX"]) : 0;



                                form = form.TrimEnd();

                                string dose = Convert.ToString(reader["DOSE"]);
                                dose = dose.TrimEnd();

                                // For a combination substance, whose Polish name contains "+", a
                                // non-blank dose is replaced by the contents text when one is
                                // joined in; a blank dose stays blank.
                                if (!string.IsNullOrWhiteSpace(dose) && substName.Contains("+"))
                                {
                                    string contents = Convert.ToString(reader["CONTENTS"]);

                                    if (!string.IsNullOrWhiteSpace(contents))
                                        dose = contents;
                                }
                                //dawka



                                firmId = Convert.ToInt32(reader["FIRM_IDX"]);


                                retailPrice = "";

                                if (reader["RETAILPRICE"] != DBNull.Value)
                                {
                                    // The retail price, rounded to two places, also becomes the
                                    // first MinPrice, which smaller refund prices then lower.
                                    // Example: retail 25.00 with refund rows at 12.50 and 8.00
                                    // gives MinPrice 8.00, while Price shows the retail price.
                                    tag_price = Math.Round(Convert.ToDouble(reader["RETAILPRICE"]), 2);
                                    retailPrice = tag_price.ToString("0.00");
                                }



                                // LZ keeps its stored number, or -1 when null.
                                LZ_val = reader["LZ"] != DBNull.Value ? Convert.ToInt32(reader["LZ"]) : -1;

                                // Rp column: "LZ" when LZ is 1, followed directly by the cached
                                // short prescription name, then the psychotropic mark "℗", either
                                // alone or after ", " when something comes before it.
                                // GetRPDescription maps the "NameShort" and "NameShort, ℗" forms
                                // back to NameInfo.
                                rpstr = "";

                                if (reader["LZ"] != DBNull.Value && Convert.ToInt32(reader["LZ"]) == 1)
                                {
                                    rpstr += "LZ";

                                }

                                if (reader["RP_ST"] != DBNull.Value && rpNames.ContainsKey(Convert.ToInt32(reader["RP_ST"])) )
                                {
                                    rpstr += rpNames[Convert.ToInt32(reader["RP_ST"])].NameShort;
                                }
                                if(reader["PSYCHO"] != DBNull.Value && Convert.ToInt32(reader["PSYCHO"]) == 1)
                                {
                                    rpstr = string.IsNullOrEmpty(rpstr) ? "℗" : rpstr + ", ℗";
                                }
                                warn_id = "";
                                if (reader["WARNING"] != DBNull.Value)
                                {

                                    // Warning codes map to a display mark: 1 to a single space and
                                    // 2 and 3 to Greek letters; any other code leaves it empty.
                                    switch (Convert.ToInt16(reader["WARNING"]))
                                    {

                                        case 1:
                                            warn_id = " ";
                                            break;
                                        case 2:
                                            warn_id = "Δ";
                                            break;
                                        case 3:
                                            warn_id = "Θ";
                                            break;

                                    }

                                }


                                ABN_id = "";
                                if (reader["ABN_ST"] != DBNull.Value)
                                {

                                    // ABN codes 2 to 4 become the letters A, B and N; code 1 and
                                    // unknown codes give an empty string.
                                    switch (Convert.ToInt16(reader["ABN_ST"]))
                                    {

                                        case 1:
                                            ABN_id = "";
                                            break;
                                        case 2:
                                            ABN_id = "A";
                                            break;
                                        case 3:
                                            ABN_id = "B";
                                            break;
                                        case 4:
                                            ABN_id = "N";
                                            break;

                                    }

                                }

                                // ReplaceSymbols runs after trimming and the dose substitution,
                                // just before the values go into the grid item.
                                name = StringUtils.ReplaceSymbols(name);
                                form = StringUtils.ReplaceSymbols(form);
                                dose = StringUtils.ReplaceSymbols(dose);
                                pakstr = StringUtils.ReplaceSymbols(pakstr);

                                curItem = new MedGridItem()
                                            {
                                                Id = currentItemId,
                                                Name = name,
                                                Form = form,
                                                Pack = pakstr,
                                                Dose = dose,
                                                Price = retailPrice,
                                                ABN = ABN_id,
                                                Rp = rpstr,
                                                LZ = LZ_val,
                                                Warnings = warn_id,
                                                SubstId = substId,
                                                ContentsId = contentId,
                                                MinPrice = tag_price,
                                                FirmIdx = firmId,
                                                SubstName = substName
                                            };
                                // The item is added now; its price fields are filled in later,
                                // when the next id appears or after the last row.
                                items.Add(curItem);
                            }

                            if (curItem != null) //w sumie nie do końca sprawdzić potrzeba ze względu na powyższe
                            {
                                // refundDesc covers one row: it is cleared here and then appended
                                // to the column text chosen by refund kind below.
                                refundDesc = "";


                                // Only rows with a refund price contribute; a package without
                                // refunds yields one row with a null price here and keeps empty
                                // price columns.
                                if (reader["ref_price"] != DBNull.Value)
                                {
                                    // Disease-specific refund: the price text ends with "*", with
                                    // " #" before it for decree_idx 22, and the description lists
                                    // the price, the refund kind as "short - name" and the
                                    // disease, preceded by the indications phrase unless
                                    // indications_type is 2.
                                    if (reader["dis_name"] != DBNull.Value)
                                    {
                                        double refPrice = Math.Round(Convert.ToDouble(reader["ref_price"]), 2);
                                        refPriceStr = refPrice.ToString("0.00");

                                        if(refPrice <curItem.MinPrice)
                                            curItem.MinPrice = refPrice;
                                        

                                        bool uwaga = false;
                                        if (reader["decree_idx"] != DBNull.Value && Convert.ToInt32(reader["decree_idx"]) == 22)
                                        {
                                            uwaga = true;
                                        }
                                        if (uwaga) refPriceStr += " #";

                                        refPriceStr += "*";

                                        refundRate = Convert.ToInt32(reader["refund_kind"]);


                                        string refundKindName = "";
                                        string dname = "";

                                        if (reader["dis_name"] != DBNull.Value)
                                        {
                                            dname = Convert.ToString(reader["dis_name"]);
                                        }

                                        refundKindName = refundKindNames[refundRate].NameShort + " - ";
                                        refundKindName += refundKindNames[refundRate].Name;



                                        refundDesc += refPriceStr + " zł | " + refundKindName + "\r\n";

                                        int kind = 0;
                                        if (reader["indications_type"] != DBNull.Value)
                                        {
                                            kind = Convert.ToInt32(reader["indications_type"]);
                                        }
                                        if (kind == 2)
                                            refundDesc += "* " + dname;
                                        else
                                            refundDesc += "* we wskazaniach: " + dname;


                                    }
                                    // Refund valid in all indications: the price gets no "*", and
                                    // the description says it applies in all registered
                                    // indications.
                                    if (reader["dis_name"] == DBNull.Value)
                                    {
                                        double refPrice = Math.Round(Convert.ToDouble(reader["ref_price"]), 2);

                                        if (refPrice < curItem.MinPrice)
                                            curItem.MinPrice = refPrice;

                                        refPriceStr = refPrice.ToString("0.00");

                                        bool uwaga = false;
                                        if (reader["decree_idx"] != DBNull.Value && Convert.ToInt32(reader["decree_idx"]) == 22)
                                        {
                                            uwaga = true;
                                        }
                                        if (uwaga) refPriceStr += " #";

                                        refundRate = Convert.ToInt32(reader["refund_kind"]);


                                        string refundKindName = "";
                                        refundKindName = refundKindNames[refundRate].NameShort + " - ";
                                        refundKindName += refundKindNames[refundRate].Name;

                                        refundDesc += refPriceStr + " zł | " + refundKindName + "\r\nwe wszystkich zarejestrowanych wskazaniach na dzień wydania decyzji";
                                    }

                                    // Refund kinds 0 to 4 fill the B, R, third, half and S
                                    // columns; for each kind the price shown is that of the last
                                    // matching row, while the descriptions build up, separated by
                                    // a blank line. Kinds above 4 change no column.
                                    switch (refundRate)
                                    {

                                        case 0:
                                            priceBstr = refPriceStr;

                                            if (rklistbaza.Length > 0)
                                                rklistbaza += "\r\n\r\n";
                                            rklistbaza += refundDesc;
                                            break;
                                        case 1:
                                            priceRstr = refPriceStr;

                                            if (rklistR.Length > 0)
                                                rklistR += "\r\n\r\n";
                                            rklistR += refundDesc;
                                            break;
                                        case 2:
                                            priceBNstr = refPriceStr;

                                            if (rklistBN.Length > 0)
                                                rklistBN += "\r\n\r\n";
                                            rklistBN += refundDesc;
                                            break;
                                        case 3:
                                            price50str = refPriceStr;

                                            if (rklist50.Length > 0)
                                                rklist50 += "\r\n\r\n";
                                            rklist50 += refundDesc;
                                            break;
                                        case 4:
                                            priceSstr = refPriceStr;

                                            if (rklistS.Length > 0)
                                                rklistS += "\r\n\r\n";
                                            rklistS += refundDesc;
                                            break;

                                    }

                                }
                            }


                        }
                        //last
                        if (curItem != null)
                        {
                            // Flushes the last package, which has no following id to trigger the
                            // copy above.
                            curItem.BPrice = priceBstr;
                            curItem.BPriceDesc = rklistbaza;
                            curItem.RPrice = priceRstr;
                            curItem.RPriceDesc = rklistR;
                            curItem.ThirdPrice = priceBNstr;
                            curItem.ThirdPriceDesc = rklistBN;
                            curItem.HalfPrice = price50str;
                            curItem.HalfPriceDesc = rklist50;
                            curItem.SPrice = priceSstr;
                            curItem.SPriceDesc = rklistS;
                        }




                    }

                }


            }
        }

        /// <summary>
        /// Opens the connection only when it is Closed; any other state is left as it is. The
        /// Cache* methods, UpdateVersion and the decree getters do not call this, so they need a
        /// connection that is already open.
        /// </summary>
        public void CheckConnection(DbConnection connection)
        {
            if(connection.State == System.Data.ConnectionState.Closed)
            
                connection.Open();
            
        }

        /// <summary>
        /// Empties every cache, including the inner lists of substDepends and substContained before
        /// the dictionaries themselves; since GetItem hands those inner lists out as SeeAlsoList, a
        /// caller still holding one sees it emptied. The connection is closed only when
        /// closeConnection is true and conn exists. The ATC root stays, with its children removed.
        /// </summary>
        public void Close(bool closeConnection)
        {
            substs.Clear();

           
                tradeNames.Clear();

                firms.Clear();

                uniList.Clear();

                pharmaGroups.Clear();

                atcItems.Clear();

                foreach(var list in substDepends.Values)

                    list.Clear();

                foreach (var list in substContained.Values)

                    list.Clear();

                

                rpNames.Clear();

                refundKindNames.Clear();

                substDepends.Clear();

                substContained.Clear();

                indeksATC.Nodes.Clear();

                mSubsts.Clear();

                filteredList.Clear();

                if (closeConnection && conn != null)
                {
                    conn.Close();
                }
        }

        /// <summary>
        /// Gathers substance names, synonyms, contents text, a short item description id and
        /// related substances for the detail view. A null conn throws ArgumentNullException; any
        /// failure after that is logged and the partly filled object is still returned. itemid and
        /// contentId at or below 0 skip their queries.
        /// </summary>
        public SubstAndItemInfo GetItem(int itemid, int substId, int contentId)
        {
            SubstAndItemInfo sai = new SubstAndItemInfo();
            sai.SubstId = substId;
            sai.ItemId = itemid;

            if(conn == null)
            {
                throw new ArgumentNullException("Connection object in AbstractMedsManager.GetItem() can't be null");
            }
            CheckConnection(conn);

            try
            {
                using (var command = conn.CreateCommand())
                {

                    command.CommandText = "select name_pl,name_in,name_la,desc_idx,psycho from substs where _id = " + substId;
                    using (var reader = command.ExecuteReader())
                    {

                        if (reader.Read())
                        {
                            sai.NamePl = reader["name_pl"] != DBNull.Value ? Convert.ToString(reader["name_pl"]) : "";
                            sai.NameIn = reader["name_in"] != DBNull.Value ? Convert.ToString(reader["name_in"]) : "";
                            sai.NameLa = reader["name_la"] != DBNull.Value ? Convert.ToString(reader["name_la"]) : "";
                            sai.HasSubstDescription = reader["desc_idx"] != DBNull.Value;
                            sai.IsPsycho = Convert.ToInt32(reader["psycho"]) == 1 ? true : false;

                        }

                    }

                    // Synonyms with gabon = 1 are joined with ", " in reader order.
                    sai.Synonims = "";

                        command.CommandText = "select name_in from substs_syn where gabon = 1 and subst_idx = " + substId;       
                        using (var reader = command.ExecuteReader())
                        {                            

                            while (reader.Read())
                            {
                                if(sai.Synonims.Length > 0)
                                    sai.Synonims += ", ";
                                sai.Synonims +=  reader["name_in"] != DBNull.Value ? Convert.ToString(reader["name_in"]) : "";
                            }

                        }

                    // If several contents rows match, the last one read wins; an id at or below 0
                    // leaves the text empty.
                    if (contentId > 0)
                    {
                        command.CommandText = "select name from contents where _id = " + contentId;
                        using (var reader = command.ExecuteReader())
                        {

                            while (reader.Read())
                            {
                                sai.ItemSklad = reader["name"] != DBNull.Value ? Convert.ToString(reader["name"]) : "";

                            }


                        }
                    }
                    else sai.ItemSklad = "";

                    sai.HasItemShortDescription = false;
                    sai.ItemShortDescIdx = -1;
                    if (itemid > 0)
                    {
                        // Looks for a description of kind 4 attached to the item; only the first
                        // row is used, and false with -1 means none was found.
                        command.CommandText = "select items_descs.desc_idx from items_descs join doktop_descs_kinds on doktop_descs_kinds.desc_idx = items_descs.desc_idx where doktop_descs_kinds.kind = 4 and item_idx = " + itemid;
                        using (var reader = command.ExecuteReader())
                        {

                            if (reader.Read())
                            {
                                sai.HasItemShortDescription = reader["desc_idx"] != DBNull.Value;
                                sai.ItemShortDescIdx = reader["desc_idx"] != DBNull.Value ? Convert.ToInt32(reader["desc_idx"]) : -1;

                            }


                        }
                    }
                    // The type follows the English name, where " + " marks a combination, and
                    // decides which related list is shown: for a single substance the combinations
                    // containing it, for a combination its components. The list is the cached
                    // object, not a copy, and stays null when the substance has no relations.
                    sai.Type = MedsItemType.SUBST;
                    if (sai.NameIn.Contains(" + "))
                        sai.Type = MedsItemType.SUBSTDEPENDS;


                    #region SeeAlso
                    sai.SeeAlsoList = null;



                    if (sai.Type == MedsItemType.SUBST)
                    {
                        if (substContained.ContainsKey(sai.SubstId))

                            sai.SeeAlsoList = substContained[sai.SubstId];
                    }
                    else
                    {
                        if (substDepends.ContainsKey(sai.SubstId))
                            sai.SeeAlsoList = substDepends[sai.SubstId];

                    }
                    #endregion

                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, String.Format("Error in AbstarctMedsManager.GetItem(), itemid = {0},substId = {1}, contentId = {2} ", itemid, substId, contentId));
            }


            return sai;
        }

        /// <summary>
        /// Builds the HTML for a substance: when it has a description, a block headed by its Polish
        /// name with the English name, pharmacological groups and ATC codes; then, if any exist, a
        /// heading followed by the extra descriptions of packages from GetItemDetailsForSubst.
        /// Returns an empty string when neither part has content.
        /// </summary>
        public string GetSubstDescription(int id, MedsItemType type)
        {
            StringBuilder result = new StringBuilder();

            int iddesc = 0;
            string atcGroups = "";
            string pharmaGroupsStr = "";
            string namePl = "";
            string nameIn = "";

            CheckConnection(conn);

            using (var command = conn.CreateCommand())
            {


                command.CommandText = "select desc_idx,name_pl,name_in from substs where _id=" + id;

                using (var reader = command.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        if (reader["desc_idx"] != DBNull.Value)
                            iddesc = Convert.ToInt32(reader["desc_idx"]);
                        namePl = Convert.ToString(reader["name_pl"]);
                        nameIn = Convert.ToString(reader["name_in"]);
                    }

                }

                if (iddesc > 0)
                {
                    bool one = false;

                    // ATC codes linked to the substance's description, joined with ", "; the one
                    // flag puts a separator before every code except the first.
                    command.CommandText = "select da.atc_idx from substs ss " +
                                          "INNER JOIN descs_atc da ON da.desc_idx = ss.desc_idx " +
                                          "where ss._id = " + id;


                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            if (one)
                                atcGroups += ", ";
                            if (!one)
                                one = true;
                            atcGroups += Convert.ToString(reader["atc_idx"]);

                        }


                    }

                    one = false;
                    // Plural names of the pharmacological groups are joined the same way.
                    command.CommandText =
                                "select pharmagrps.name_plural from substs ss " +
                                "join descs_pg dp ON dp.desc_idx = ss.desc_idx " +
                                "join pharmagrps on dp.pharmagrp_idx = pharmagrps._id " +
                                "where ss._id = " + id;
                    using (var reader = command.ExecuteReader())
                    {
                    
                        while (reader.Read())
                        {
                            if (one)
                                pharmaGroupsStr += ", ";
                            if (!one)
                                one = true;
                            pharmaGroupsStr += Convert.ToString(reader["name_plural"]);
                        }


                    }

                }
            }

            if (iddesc > 0)
            {
                result.Append(getBottomItemDesc(iddesc, pharmaGroupsStr, atcGroups, true, false, false, namePl, nameIn));
            }

            var details = GetItemDetailsForSubst(id, type);

            if (details.Length > 0)
            {
                result.Append(@"<div style=""line-height: 18px;font-size:10pt; text-align: justify;margin: 20px;font-family: Arial, Helvetica, sans-serif;"">");
                result.Append(@"<p style=""line-height: 1.3em; margin-bottom: 0.6em;border-bottom: 2px solid rgb(204,204,204);font-size: 11pt;""><b>Informacje dodatkowe dla wybranych preparatów</b></p>");
                result.Append(@"</div>"); 
                result.Append(details);
            }

            return result.ToString();
        }

        /// <summary>
        /// For a combination, lists the extra descriptions of its own packages under the
        /// combination heading. For a single substance, lists its own packages under the
        /// single-substance heading, then those of every cached combination containing it. Example:
        /// substance 7 contained in combinations 12 and 15 gives the second filter "i.SUBST_IDX IN
        /// (0,12,15)"; with no combinations it is "IN (0)", which keeps the SQL valid.
        /// </summary>
        public string GetItemDetailsForSubst(int substId, MedsItemType type)
        {
            StringBuilder result = new StringBuilder();

            CheckConnection(conn);

            #region new code
            string filter = "";

            if (type == MedsItemType.SUBSTDEPENDS)
            {
                filter = "i.SUBST_IDX = " + substId;
                //pojedyncza substancja lub pierwsze niższe preparaty
                result.Append(getItemsDescriptionForSubst(filter, "preparaty złożone"));
            }
            else {

                //root substancji

                filter = "i.SUBST_IDX = " +  substId;

                result.Append(getItemsDescriptionForSubst(filter, "preparaty proste"));

                filter = "i.SUBST_IDX IN (0";

                if (substContained.ContainsKey(substId))
                {
                    foreach (var outSubst in substContained[substId])
                    {
                        filter += "," + outSubst.Id;
                    }
                }
                filter += ")";
                result.Append(getItemsDescriptionForSubst(filter, "preparaty złożone"));
            }

            #endregion

            return result.ToString();
        }

        /// <summary>
        /// Finds descriptions of kind 3 attached to packages matching filter, keeps one entry per
        /// description id with the trade name and suffix from the first row seen, and renders each
        /// through getBottomItemDesc in the item-detail layout. The header is written only when at
        /// least one description is found, so an empty result returns an empty string.
        /// </summary>
        private string getItemsDescriptionForSubst(string filter, string header)
        {

            StringBuilder result = new StringBuilder();

            var results = new Dictionary<int, Subst>();
            using (var command = conn.CreateCommand())                
            {
                command.CommandText =
                              @"select id.desc_idx,s.name,s.name_sufix from items_descs id 
                      join items i on id.item_idx = i._id 
                      join doktop_descs d on id.desc_idx = d.desc_id
                      join doktop_descs_kinds dk on dk.desc_idx = d.desc_id
                      join tradenames s on s._id=i.tradename_idx
                      where dk.kind = 3 and " + filter + " order by d.name";
                using (var reader = command.ExecuteReader())
                {

                    int descId = -1;
                    while (reader.Read())
                    {
                        int rowDescId = Convert.ToInt32(reader[0]);
                        if(descId != rowDescId)
                        {
                            descId = rowDescId;
                        //czasem ten sam descId jest dodawany z różnymi nazwami (dless i dless mimo że ten sam desc) - w wyniku tego sortowanie...i są oba opisy
                            if (!results.ContainsKey(descId))
                                results.Add(descId, new Subst() { DescID = descId, NamePl = Convert.ToString(reader[1]) + " " + Convert.ToString(reader[2]), NameIn = "" });
                        }
                    }

                }

            }

            if (results.Count > 0)
            {
                result.Append(@"<h2 style=""padding-bottom:3px;border-bottom:1px solid #CCCCCC;line-height: 18px;margin-left:20px;margin-right:20px;margin-bottom:5px;font-family:Sans-serif;font-size:10pt;font-weight:bold;text-align:center;"">" + header + "</h2>");
            }

            foreach (var itemM in results)
            {
                result.Append(getBottomItemDesc(itemM.Value.DescID, "", "", false, false, true, itemM.Value.NamePl.Trim(), itemM.Value.NameIn));
            }




            return result.ToString();

        }

        /// <summary>
        /// Builds the HTML page for one package: a table of names, form, dose, contents, pack, firm
        /// and retail price, then rows for the general refund and each disease-specific refund,
        /// availability, an optional product characteristics link, and a footnote when any refund
        /// carries the "#" mark. After the table comes the package's full description, of kind 1 or
        /// 2, if one exists, otherwise the short description given by shortDescIdx. substName is
        /// the Polish substance name passed in by the caller.
        /// </summary>
        public string GetItemDescription(int id, string substName,int shortDescIdx, bool vertical)
        {
            StringBuilder result = new StringBuilder();
            int descId = 0;
            CheckConnection(conn);

            string tradeName = "";
            string nameIn = "";

            using (var command = conn.CreateCommand())
            {

                command.CommandText = @"select t.name, t.name_sufix,
				f.name as form_name,
                ss.name_in as name_in,
                ss.name_la as name_la,
				dose,
				pack,
				(select name from contents c where c._id=contents_idx) as content,
				ff.name as firm_name,
				retailprice, warning, LZ, RP_st, ABN_st, ss.psycho 
				from items, tradenames t, forms f, firms ff, substs ss
				where t._id=tradename_idx 
				and f._id=form_idx 
                and ss._id=subst_idx
				and ff._id=firm_idx and items._id=" + id;


                string nameLa = "";
                string formStr = "";
                string pakstr = "";
                string retailPrice = "";
                string LZ_val = "";
                string cName = "";
                string firmsName = "";

                bool hasUwaga = false;

                string resdose = "";

                //paczka
                using (var reader = command.ExecuteReader())
                {

                    if (reader.Read())
                    {

                        tradeName = Convert.ToString(reader["NAME"]);
                        tradeName = tradeName.TrimEnd();
                        tradeName = tradeName + " " + Convert.ToString(reader["NAME_SUFIX"]);
                        tradeName = tradeName.TrimEnd();
                        formStr = Convert.ToString(reader["FORM_NAME"]);
                        formStr = formStr.TrimEnd();
                        nameIn = Convert.ToString(reader["NAME_IN"]);
                        nameIn = nameIn.TrimEnd();
                        nameLa = Convert.ToString(reader["NAME_LA"]);
                        nameLa = nameLa.TrimEnd();
                        resdose = Convert.ToString(reader["DOSE"]);
                        resdose = resdose.TrimEnd();
                        cName = (reader["CONTENT"] != DBNull.Value) ? Convert.ToString(reader["CONTENT"]) : "";
                        pakstr = Convert.ToString(reader["PACK"]);
                        pakstr = pakstr.TrimEnd();
                        firmsName = (reader["FIRM_NAME"] != DBNull.Value) ? Convert.ToString(reader["FIRM_NAME"]) : "";
                        retailPrice = "";

                        if (reader["RETAILPRICE"] != DBNull.Value)
                        {
                            // "0.##" drops trailing zeros and the dot becomes a comma, e.g. 12.50
                            // gives "12.5" and then "12,5" under a culture that formats with a
                            // dot.
                            retailPrice = Math.Round(Convert.ToDouble(reader["RETAILPRICE"]), 2).ToString("0.##");
                            retailPrice = retailPrice.Replace(".", ",");
                        }


                        if (reader["WARNING"] != DBNull.Value)
                        {

                            switch (Convert.ToInt16(reader["WARNING"]))
                            {

                                case 1:
                                    break;
                                case 2:
                                    break;
                                case 3:
                                    break;

                            }

                        }


                        if (reader["ABN_ST"] != DBNull.Value)
                        {

                            switch (Convert.ToInt16(reader["ABN_ST"]))
                            {

                                case 1:
                                    break;
                                case 2:
                                    break;
                                case 3:
                                    break;
                                case 4:
                                    break;

                            }

                        }
                        bool hasPsycho = (reader["psycho"] != DBNull.Value && Convert.ToInt32(reader["psycho"]) == 1);
                        // The availability text needs both LZ and RP_ST. With LZ 1 it starts with
                        // the closed-care phrase, adds outpatient continuation for RP_ST 3 or more
                        // and a further note for exactly 5, plus the psychotropic phrase;
                        // otherwise it reads "NameShort - NameInfo" from the cache, with the
                        // psychotropic mark on both parts when set.
                        if(reader["LZ"] != DBNull.Value && reader["RP_ST"] != DBNull.Value)
                        {
                            if (Convert.ToInt32(reader["LZ"]) == 1)
                            {

                                LZ_val = "lecznictwo zamknięte";
                                if (Convert.ToInt32(reader["RP_ST"]) >= 3)
                                {
                                    LZ_val += "; lek dostępny na receptę w aptekach otwartych dla kontynuacji leczenia szpitalnego";
                                    if (Convert.ToInt32(reader["RP_ST"]) == 5)
                                    {
                                        LZ_val += " z wtórnikiem";
                                    }
                                }
                               
                                if (hasPsycho)
                                    LZ_val += ", lek psychotropowy";

                            }
                            else
                            {
                                if (rpNames.ContainsKey(Convert.ToInt32(reader["RP_ST"])))
                                    LZ_val += string.Format("{1} - {0}", rpNames[Convert.ToInt32(reader["RP_ST"])].NameInfo + (hasPsycho ? ", lek psychotropowy" : ""), rpNames[Convert.ToInt32(reader["RP_ST"])].NameShort + (hasPsycho ? ", ℗" : ""));
                            }
                        }

                        result.Append(@"<TABLE style=""border-collapse: collapse;font-size:10pt;width: 100%;line-height: 1.3em;font-family: Arial, Helvetica, sans-serif; "">");

                        result.Append(@"<tr><td style=""border-bottom: 2px solid #ccc;padding: 6px;font-size:10pt;color: #4C4C4C;font-size:10pt; text-align:right;width: 150px;"" valign=""top"">nazwa handlowa</td><td style=""border-bottom: 2px solid #ccc;padding: 6px;font-weight: bold;"" valign=""top"">" + tradeName + @"</td></tr>");
                        result.Append("<tr><td style=\"border-bottom: 0px solid #ccc;padding: 6px;font-size:10pt;color: #4C4C4C;font-size:10pt; text-align:right;width: 150px;\" valign=\"top\">nazwa substancji</td><td style=\"border-bottom: 0px solid #ccc;padding: 6px;font-size:10pt;color: #4C4C4C;font-size:10pt; text-align:right;width: 150px;\" valign=\"top\">&nbsp;</td></tr>");
                        if (!string.IsNullOrEmpty(nameIn))
                        {
                            result.Append(@"<tr><td style=""border-bottom: 0px solid #ccc;padding: 6px;font-size:10pt;color: #4C4C4C;font-size:10pt; text-align:right;width: 150px;"" valign=""top"">angielska:</td><td style=""border-bottom: 0px solid #ccc;padding: 6px;font-size:10pt;""  valign=""top"">" + nameIn + "</td></tr>");
                        }



                        if (!string.IsNullOrEmpty(substName))
                            result.Append(@"<tr><td style=""border-bottom: 0px solid #ccc;padding: 6px;font-size:10pt;color: #4C4C4C;font-size:10pt; text-align:right;width: 150px;"" valign=""top"">polska:</td><td style=""border-bottom: 0px solid #ccc;padding: 6px;font-size:10pt;""  valign=""top"">" + substName + "</td></tr>");
                        if (!string.IsNullOrEmpty(nameLa))
                        {
                            result.Append(@"<tr><td style=""border-bottom: 0px solid #ccc;padding: 6px;font-size:10pt;color: #4C4C4C;font-size:10pt; text-align:right;width: 150px;"" valign=""top"">łacińska:</td><td style=""border-bottom: 0px solid #ccc;padding: 6px;font-size:10pt;""  valign=""top"">" + nameLa + "</td></tr>");
                        }
                        if (formStr.Length > 0)
                        {
                            result.Append(@"<tr><td style=""border-bottom: 1px solid #ccc;border-top: 1px solid #ccc;padding: 6px;font-size:10pt;color: #4C4C4C;font-size:10pt; text-align:right;width: 150px;"" valign=""top"">postać</td><td style=""border-bottom: 1px solid #ccc;border-top: 1px solid #ccc;padding: 6px;"" valign=""top"">" + formStr + "</td></tr>");
                        }
                        if (resdose.Length > 0)
                        {
                            result.Append(@"<tr><td style=""border-bottom: 1px solid #ccc;padding: 6px;font-size:10pt;color: #4C4C4C;font-size:10pt; text-align:right;width: 150px;"" valign=""top"">dawka</td><td style=""border-bottom: 1px solid #ccc;padding: 6px;"" valign=""top"">" + resdose + "</td></tr>");
                        }
                        if (cName.Length > 0)
                        {
                            result.Append(@"<tr><td style=""border-bottom: 1px solid #ccc;padding: 6px;font-size:10pt;color: #4C4C4C;font-size:10pt; text-align:right;width: 150px;"" valign=""top"">skład</td><td style=""border-bottom: 1px solid #ccc;padding: 6px;"" valign=""top"">" + cName + "</td></tr>");
                        }


                        if (pakstr.Length > 0)
                        {
                            result.Append(@"<tr><td style=""border-bottom: 1px solid #ccc;padding: 6px;font-size:10pt;color: #4C4C4C;font-size:10pt; text-align:right;width: 150px;"" valign=""top"">opakowanie</td><td style=""border-bottom: 1px solid #ccc;padding: 6px;""valign=""top"">" + pakstr + "</td></tr>");
                        }



                        if (firmsName.Length > 0)
                        {
                            result.Append(@"<tr><td style=""border-bottom: 1px solid #ccc;padding: 6px;font-size:10pt;color: #4C4C4C;font-size:10pt; text-align:right;width: 150px;width: 150px;"" valign=""top"">podmiot odpowiedzialny (producent)</td><td style=""border-bottom: 1px solid #ccc;padding: 6px;"" valign=""top"">" + firmsName + "</td></tr>");
                        }





                        if (retailPrice.Length > 0)
                        {
                            result.Append(@"<tr><td style=""border-bottom: 1px solid #ccc;padding: 6px;font-size:10pt;color: #4C4C4C;font-size:10pt; text-align:right;width: 150px;"" valign=""top"">cena 100%</td><td style=""border-bottom: 1px solid #ccc;padding: 6px;"" valign=""top""><b>" + retailPrice + " zł </b></td></tr>");
                        }

                        //end of paczka
                    }

                }


                //refund
                string refPrice = "";
                string diseaseRefPrice = "";
                string diseaseDesc = "";
                string indicationText = "";
                // General refund: only a row with no disease and a non-null price, and only the
                // first such row is shown; every short name except "S" adds the note about the
                // limit.
                command.CommandText = "select r.ref_price, r.refund_kind, rfn.shortname, rfn.name as ref_name,r.decree_idx from refunds r JOIN refund_kind_names rfn on r.refund_kind = rfn._id where r.item_idx= " + id + @" and r.disease_idx is null and r.ref_price is not null";

                using (var reader = command.ExecuteReader())
                {

                    if (reader.Read())
                    {

                        if (reader["ref_price"] != DBNull.Value)
                        {
                            string resstr = "";

                            refPrice = Math.Round(Convert.ToDouble(reader["ref_price"]), 2).ToString("0.00");
                            refPrice += " zł";

                            if (reader["decree_idx"] != DBNull.Value && Convert.ToInt32(reader["decree_idx"]) == 22)
                            {
                                refPrice += ("<sup>#</sup>");
                                hasUwaga = true;
                            }
                            refPrice += " ";


                            if (reader["shortname"] != DBNull.Value)
                            {
                                resstr = "odpłatność " + Convert.ToString(reader["shortname"]) + (Convert.ToString(reader["shortname"]) != "S" ? " <br>(do wysokości limitu)" : "");
                            }

                            result.Append(@"<tr><td style=""border-bottom: 1px solid #ccc;padding: 6px;font-size:10pt;color: #4C4C4C;text-align:right;width: 150px;"" valign=""top"">" + resstr + @"</td><td style=""border-bottom: 1px solid #ccc;padding: 6px;font-size:10pt;"" valign=""top""><b>" + refPrice + @"</b> - we wszystkich zarejestrowanych wskazaniach na dzień wydania decyzji</td></tr>");

                        }


                    }

                }

                diseaseRefPrice = "";
                indicationText = "";
                diseaseDesc = "";

                // Disease-specific refunds, one table row each, highest refund_kind first; unlike
                // the general row, the price gets a comma separator through Replace, and the
                // indications phrase is used unless indications_type is 2.
                command.CommandText = "select r.ref_price, d.name, r.refund_kind, rfn.shortname, rfn.name as ref_name, r.decree_idx, d.indications_type from refunds r LEFT OUTER JOIN diseases d ON r.disease_idx=d._id JOIN refund_kind_names rfn on r.refund_kind = rfn._id where r.item_idx= " + id + " and r.disease_idx is not null order by r.refund_kind desc";
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string resstr = "";
                        diseaseDesc = "";
                        indicationText = "";
                        diseaseRefPrice = "";
                        if (reader["ref_price"] != DBNull.Value)
                        {
                            diseaseRefPrice = Math.Round(Convert.ToDouble(reader["ref_price"]), 2).ToString("0.00");
                            diseaseRefPrice = diseaseRefPrice.Replace(".", ",");
                            diseaseRefPrice += " zł";

                            if (reader["decree_idx"] != DBNull.Value && Convert.ToInt32(reader["decree_idx"]) == 22)
                            {
                                diseaseRefPrice += ("<sup>#</sup>");
                                hasUwaga = true;
                            }

                            if (reader["indications_type"] != DBNull.Value)
                            {
                                if (Convert.ToInt32(reader["indications_type"]) != 2)
                                {
                                    indicationText += " - we wskazaniach: ";
                                }
                                else
                                {
                                    indicationText += " - ";
                                }
                            }
                            if (reader["name"] != DBNull.Value)
                            {
                                indicationText += Convert.ToString(reader["name"]);
                            }
                            if (reader["shortname"] != DBNull.Value)
                            {
                                resstr +=  "odpłatność " + Convert.ToString(reader["shortname"]) + " " + (Convert.ToString(reader["shortname"]) != "S" ? " <br>(do wysokości limitu)" : "");
                            }


                            diseaseDesc = diseaseDesc + "<b>" + diseaseRefPrice + "</b>" + indicationText;

                            if (diseaseDesc.Length > 0)
                            {
                                result.Append(@"<tr><td style=""border-bottom: 1px solid #ccc;padding: 6px;font-size:10pt;color: #4C4C4C;text-align:right;width: 150px;"" valign=""top"">" + resstr + @"</td><td style=""border-bottom: 1px solid #ccc;padding: 6px;"" valign=""top"">");

                                result.Append(diseaseDesc);
                                result.Append("</td></tr>");
                            }
                        }

                    }
                }

                //end of refund

                if (LZ_val.Length > 0)
                {
                    result.Append(@"<tr><td style=""border-bottom: 1px solid #ccc;padding: 6px;font-size:10pt;color: #4C4C4C;text-align:right;width: 150px;"" valign=""top"">dostępność</td><td style=""border-bottom: 1px solid #ccc;padding: 6px;"" valign=""top"">" + LZ_val + "</td></tr>");
                }

                // The link row appears only for items that have a refunds row, as GetUrl decides.
                string url = GetUrl(id);
                if (!string.IsNullOrEmpty(url))
                {
                    result.Append(@"<tr><td style=""border-bottom: 1px solid #ccc;padding: 6px;font-size:10pt;color: #4C4C4C;text-align:right;width: 150px;"" valign=""top"">Charakterystyka Produktu Leczniczego</td><td style=""border-bottom: 1px solid #ccc;padding: 6px;"" valign=""top""><a style=""color : #3333b0"" href=""" + url + @""">pobierz z URPL</a></td></tr>");
                }

                // hasUwaga is set by either refund query when decree_idx is 22; the footnote
                // explains the "#" mark used there.
                if (hasUwaga)
                {
                    result.Append(@"<tr><td colspan=""2"" style=""border-bottom: 1px solid #ccc;padding: 6px;font-size:10pt;color: #4C4C4C;width: 150px;"" valign=""top""><sup>#</sup> - Lek może zostać wydany tak jak preparat refundowany, pod warunkiem, że jego cena nie jest większa od limitu ustalonego dla leku o tej samej nazwie międzynarodowej; oznaczono tak wyłącznie preparaty o tej samej drodze podania, dawce i opakowaniu, co leki wymienione w wykazach leków refundowanych, gdy podawana cena nie przekracza limitu.</td></tr>");
                }
                result.Append(@"</TABLE><BR/><BR/>");

                //opis - dawkowanie itd.
                command.CommandText = "select items_descs.desc_idx from items_descs join doktop_descs_kinds on items_descs.desc_idx = doktop_descs_kinds.desc_idx where (doktop_descs_kinds.kind = 1 or doktop_descs_kinds.kind = 2) and item_idx=" + id;

                // Only the first description of kind 1 or 2 is used; descId stays 0 when there is
                // none, which selects the short-description fallback below.
                using (var reader = command.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        descId = Convert.ToInt32(reader["desc_idx"]);
                    }

                }

            }
            // The full description takes precedence; shortDescIdx is used only when there is none.
            if(descId > 0 )
                result.Append(getBottomItemDesc(descId, "", "", false, false, false, tradeName, nameIn));
            

            else if(shortDescIdx > 0)
            {
                result.Append(GetItemShortDescription(shortDescIdx, tradeName));
            }


            return result.ToString();

            
        }

        public TreeNode GetAtcTree()
        {
            return indeksATC;
        }

        /// <summary>
        /// Short layout of getBottomItemDesc under the given name; ids at or below 0 give an empty
        /// string.
        /// </summary>
        public string GetItemShortDescription(int itemShortDescId, string name)
        {
            if (itemShortDescId > 0)
                return getBottomItemDesc(itemShortDescId, "", "", true, true, false, name, "");

            return "";
        }

        /// <summary>
        /// True only when the substance row exists and its desc_idx is not null; the lookup uses
        /// item.SubstId, not item.Id.
        /// </summary>
        public bool SubstHasDescription(MedsListItem item)
        {
            CheckConnection(conn);

            using (var command = conn.CreateCommand())
            {

                command.CommandText = "select desc_idx from substs where _id = " + item.SubstId;

                using (var reader = command.ExecuteReader())
                {

                    if (reader.Read())
                    {

                        return reader["desc_idx"] != DBNull.Value;

                    }

                }

            }
            return false;
        }

        /// <summary>
        /// Reverses the Rp column text from the grid: a value equal to some NameShort gives its
        /// NameInfo, a value equal to "NameShort, ℗" gives NameInfo plus the psychotropic phrase,
        /// and anything else comes back unchanged. The first matching entry in dictionary
        /// enumeration order wins.
        /// </summary>
        public string GetRPDescription(string value)
        {

            foreach(var rp in rpNames.Values)
            {
                if (rp.NameShort == value)
                {
                    return rp.NameInfo;
                }
                else if(string.Format("{0}, ℗", rp.NameShort) == value)
                {
                    return string.Format("{0}, {1}", rp.NameInfo, "lek psychotropowy");
                }
            }
            return value;
        }

        /// <summary>
        /// Builds a SubstAndItemInfo filled with -1 ids, empty strings, false flags, type OTHER and
        /// an empty list.
        /// </summary>
        public SubstAndItemInfo GetEmptyItem()
        {
            return new SubstAndItemInfo(-1, "", "", "", "", "", MedsItemType.OTHER, false, false, new List<MedsListItem>(), -1, -1, string.Empty, string.Empty, string.Empty, string.Empty, -1, string.Empty);
        }

        /*
         * BOTTOM ITEMS DESC
         */
        private string getBottomItemDesc(int descId, string pharmaGroupsStr, string atcGroups,
                                        bool showNameIn, bool isShortDescription, bool isItemDetail,
                                        string namePl, string nameIn)
        {
            // Renders description descId as an HTML div. Each doktop_descs row carries one section
            // in its name column, chosen by col_idx; a repeated col_idx overwrites the earlier
            // text and unknown values are ignored. Three layouts follow: short, compact item
            // detail, and full; short wins when both flags are set. A descId at or below 0 returns
            // an empty string; a read error is logged and the sections already read are still
            // rendered.
            CheckConnection(conn);

            StringBuilder result = new StringBuilder();

            if (descId > 0)
            {
                string str = "";
                string dzial = "";
                string wskaz = "";
                string przeciw = "";
                string inter = "";
                string dziania = "";
                string ciaz = "";
                string uwagi = "";
                string uwagi2 = "";
                string dawki = "";
                string przyg = "";

                string CSS = "color: rgb(64,64,64);line-height: 1.3em; margin-bottom: 0.4em;border-bottom: 1px solid rgb(204,204,204);";
                string CSSText = "line-height: 1.3em; margin-bottom: 0.4em;margin-top: 0em;text-align: justify;";

                using (var command = conn.CreateCommand())
                {

                    command.CommandText = "select * FROM doktop_descs where desc_id=" + descId;

                    try
                    {
                        using (var reader = command.ExecuteReader())
                        {
                            
                                while (reader.Read())
                                {
                                    // The full layout titles the sections as follows: 2 Działanie,
                                    // 3 Działania niepożądane, 4 Wskazania, 5 Przeciwwskazania, 6
                                    // Interakcje, 7 Ciąża i laktacja, 8 Dawkowanie, 9 Uwagi, 11
                                    // Przygotowanie; 10 is the untitled lead paragraph, and 12
                                    // appears only in the short layout.
                                    int colIdx = Convert.ToInt32(reader["col_idx"]);
                                    switch (colIdx)
                                    {
                                        case 10:
                                            str = reader["name"] != DBNull.Value ? Convert.ToString(reader["name"]) : "";
                                            break;
                                        case 2:
                                            dzial = reader["name"] != DBNull.Value ? Convert.ToString(reader["name"]) : "";
                                            break;
                                        case 4:
                                            wskaz = reader["name"] != DBNull.Value ? Convert.ToString(reader["name"]) : "";
                                            break;
                                        case 5:
                                            przeciw = reader["name"] != DBNull.Value ? Convert.ToString(reader["name"]) : "";
                                            break;
                                        case 6:
                                            inter = reader["name"] != DBNull.Value ? Convert.ToString(reader["name"]) : "";
                                            break;
                                        case 3:
                                            dziania = reader["name"] != DBNull.Value ? Convert.ToString(reader["name"]) : "";
                                            break;
                                        case 7:
                                            ciaz = reader["name"] != DBNull.Value ? Convert.ToString(reader["name"]) : "";
                                            break;
                                        case 8:
                                            dawki = reader["name"] != DBNull.Value ? Convert.ToString(reader["name"]) : "";
                                            break;
                                        case 9:
                                            uwagi = reader["name"] != DBNull.Value ? Convert.ToString(reader["name"]) : "";
                                            break;
                                        case 11:
                                            uwagi2 = reader["name"] != DBNull.Value ? Convert.ToString(reader["name"]) : "";
                                            break;
                                        case 12:
                                            przyg = reader["name"] != DBNull.Value ? Convert.ToString(reader["name"]) : "";
                                            break;
                                    }
                                }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(ex, "Exception in reading meds descprition descid=" + descId);
                    }

                }


                // The item-detail layout uses namePl, with any "opis dodatkowy - " prefix removed,
                // as an underlined heading; the other layouts print it as a bold title unless the
                // output is short.
                if (isItemDetail)
                {
                    result.Append(@"<div style=""line-height: 18px;font-size:10pt; text-align: justify;margin-left: 6px;font-family: Arial, Helvetica, sans-serif;"">");
                    result.Append(@"<h2 style=""padding-bottom:3px;line-height: 18px;margin-bottom:5px;font-family:Sans-serif;font-size:10pt;font-weight:bold;text-align:justify;""><span style=""border-bottom:1px solid #CCCCCC;"">" + namePl.Replace("opis dodatkowy - ", "") + "</span></h2>");
                }
                else
                {
                    result.Append(@"<div style=""line-height: 18px;font-size:10pt; text-align: justify;margin: 10px;font-family: Arial, Helvetica, sans-serif;"">");
                    if (!isShortDescription)
                        result.Append(@"<p style=""line-height: 1.3em; margin-bottom: 0.6em;border-bottom: 2px solid rgb(204,204,204);font-size: 11pt;""><b>" + namePl + "</b></p>");
                }

                // The English name appears only on substance pages, where showNameIn is set, and
                // never in the short layout.
                if (showNameIn && !isShortDescription)
                {
                    result.Append(nameIn + "<br/>");
                }
                if (pharmaGroupsStr.Length > 0)
                {
                    result.Append("<i>" + pharmaGroupsStr + "</i><br/>");

                }
                if (atcGroups.Length > 0)
                {
                    result.Append(atcGroups);
                }



                // The untitled col 10 text opens every layout.
                if (str.Length > 0)
                {
                    result.Append("<p style=\"" + CSSText + "\">" + str + "</p>");
                }

                // The short layout shows only cols 12, 2 and 4; col 2 is split where the bold
                // "PW." marker appears, starting a contraindications block there, and each "#" in
                // it becomes a dashed separator line.
                if (isShortDescription)
                {
                    if (przyg.Length > 0)
                    {
                        result.Append("<p style=\"" + CSS + "\"><b>Działanie</b></p><p style=\"" + CSSText + "\">" + przyg + "</p>");
                    }
                    if (dzial.Length > 0)
                    {
                        result.Append("<p style=\"" + CSS + "\"><b>Wskazania</b>/Dawkowanie</p><p style=\"" + CSSText + "\">" + dzial.Replace("<B>PW.</B>", "</p><p style=\"" + CSS + "\"><b>Przeciwwskazania</b></p><p style=\"" + CSSText + "\">").Replace("#", "---------------------------") + "</p>");
                    }

                    if (wskaz.Length > 0)
                    {
                        result.Append("<p style=\"" + CSS + "\"><b>Wskazania z ChPL</b></p><p style=\"" + CSSText + "\">" + wskaz + "</p>");
                    }
                }
                else if (isItemDetail)
                {
                    // The item-detail layout puts every section inline in one paragraph with bold
                    // labels.
                    result.Append("<p style=\"padding-left:1px;margin:5px;\">");

                    if (dzial.Length > 0)
                    {
                        result.Append("<b>Działanie: </b>" + dzial + "<br/>");
                    }
                    if (wskaz.Length > 0)
                    {
                        result.Append("<b>Wskazania: </b>" + wskaz + "<br/>");
                    }
                    if (przeciw.Length > 0)
                    {
                        result.Append("<b>Przeciwwskazania: </b>" + przeciw + "<br/>");
                    }
                    if (inter.Length > 0)
                    {
                        result.Append("<b>Interakcje: </b>" + inter + "<br/>");
                    }
                    if (dziania.Length > 0)
                    {
                        result.Append("<b>Działania niepożądane: </b>" + dziania + "<br/>");
                    }
                    if (ciaz.Length > 0)
                    {
                        result.Append("<b>Ciąża i laktacja: </b>" + ciaz + "<br/>");
                    }
                    if (dawki.Length > 0)
                    {
                        result.Append("<b>Dawkowanie: </b>" + dawki + "<br/>");
                    }
                    if (uwagi.Length > 0)
                    {
                        result.Append("<b>Uwagi: </b>" + uwagi + "<br/>");
                    }
                    if (uwagi2.Length > 0)
                    {
                        result.Append("<b>Przygotowanie: </b>" + uwagi2 + "<br/>");
                    }
                    result.Append("</p>");
                }
                else
                {
                    // Full layout: each non-empty section gets a heading paragraph styled by CSS
                    // and a body styled by CSSText, in a fixed order whatever the order of the
                    // rows.
                    if (dzial.Length > 0)
                    {
                        result.Append("<p style=\"" + CSS + "\"><b>Działanie </b></p><p style=\"" + CSSText + "\">" + dzial + "</p>");
                    }
                    if (wskaz.Length > 0)
                    {
                       
                        result.Append("<p style=\"" + CSS + "\"><b>Wskazania </b></p><p style=\"" + CSSText + "\">" + wskaz + "</p>");
                    }
                    if (przeciw.Length > 0)
                    {
                        result.Append("<p style=\"" + CSS + "\"><b>Przeciwwskazania </b></p><p style=\"" + CSSText + "\">" + przeciw + "</p>");
                    }

                    if (inter.Length > 0)
                    {
                        result.Append("<p style=\"" + CSS + "\"><b>Interakcje </b></p><p style=\"" + CSSText + "\">" + inter + "</p>");
                    }
                    if (dziania.Length > 0)
                    {
                        result.Append("<p style=\"" + CSS + "\"><b>Działania niepożądane </b></p><p style=\"" + CSSText + "\">" + dziania + "</p>");
                    }
                    if (ciaz.Length > 0)
                    {
                        result.Append("<p style=\"" + CSS + "\"><b>Ciąża i laktacja </b></p><p style=\"" + CSSText + "\">" + ciaz + "</p>");
                    }
                    if (dawki.Length > 0)
                    {
                        result.Append("<p style=\"" + CSS + "\"><b>Dawkowanie </b></p><p style=\"" + CSSText + "\">" + dawki + "</p>");
                    }
                    if (uwagi.Length > 0)
                    {
                        result.Append("<p style=\"" + CSS + "\"><b>Uwagi </b></p><p style=\"" + CSSText + "\">" + uwagi + "</p>");
                    }
                    if (uwagi2.Length > 0)
                    {
                        result.Append("<p style=\"" + CSS + "\"><b>Przygotowanie </b></p><p style=\"" + CSSText + "\">" + uwagi2 + "</p>");
                    }
                }

                result.Append("</div>");
            }

            // Applies to the whole output, stored section texts included: every "FONT SIZE=-2"
            // becomes "FONT SIZE=-1".
            return result.ToString().Replace("FONT SIZE=-2", "FONT SIZE=-1");

        }

        /// <summary>
        /// Tworzy filtr SQL
        /// </summary>
        private string setFilter(MedsListItem item, MedsListType type)
        {
            

            // Turns the selected entry into a SQL condition over the grid query's tables, ending
            // with "and i.gabon = 1" except in the empty-group case. Substance-like entries filter
            // by substance id, firms by firm, groups by substances whose description belongs to
            // the group, and ATC entries by item codes. Example: a single substance 7 contained in
            // combinations 12 and 15 gives "SUBST_IDX IN (7,12,15) and i.gabon = 1".
            CheckConnection(conn);

            string filter = "";

            if (item.Type != MedsItemType.OTHER)
            {
                // A combination matches only its own id, without widening.
                if (item.Type == MedsItemType.SUBSTDEPENDS)
                    filter = "SUBST_IDX = " + item.SubstId;
                else
                {                    
                    //patch na substancje z naszego listingu ktore dzialaja inaczej niz inne - chodzi o duze roznice w cenie pomimo istnienia takich samych preparatow
                    if (item.Type == MedsItemType.TRADENAME && (item.SubstId == 4832 || item.SubstId == 4378 || item.SubstId == 3349))//hydrocortisonum + neomycinum + polymyxinum B albo ketoconazolum, betamethasonum + clotrimazolum albo: mometasonum , octanoas
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.CommandText = "select name from tradenames where _id = " + item.Id;

                            using (var reader = command.ExecuteReader())
                            {
                                if (reader.Read())
                                {
                                    // Trade names of these three substances are narrowed to
                                    // packages with exactly that trade name, with quotes doubled
                                    // for the SQL literal; if the trade name row is not found,
                                    // only the substance is used.
                                    filter += "SUBST_IDX = " + item.SubstId + " AND t.NAME = '" + Convert.ToString(reader["name"]).Replace("'", "''") + "'";
                                }
                                else
                                {
                                    filter += "SUBST_IDX = " + item.SubstId;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Any other substance or trade name also brings in packages of the
                        // combinations that contain its substance.
                        filter = "SUBST_IDX IN (" + item.SubstId;
                        if (substContained.ContainsKey(item.SubstId))
                        {
                            foreach (var outSubst in substContained[item.SubstId])
                            {
                                filter += "," + outSubst.Id;
                            }
                        }
                        filter += ")";
                    }
                }

            }
            else
            {
                // OTHER entries are told apart by the list they were picked from.
                if (type == MedsListType.FF)
                    filter = "FIRM_IDX= " + item.Id;
                else if (type == MedsListType.GF)
                {

                    filter = "SUBST_IDX IN (";

                    bool one = false;

                    using (var command = conn.CreateCommand())
                    {


                        command.CommandText = "select ss._id from substs ss " +
                                              "INNER JOIN descs_pg dp ON dp.desc_idx = ss.desc_idx " +
                                              "where pharmagrp_idx = " + item.Id;

                        using (var reader = command.ExecuteReader())
                        {

                            while (reader.Read())
                            {
                                if (one)
                                {
                                    filter += ",";
                                }
                                if (!one)
                                    one = true;

                                filter += Convert.ToInt32(reader["_id"]);

                            }
                        }
                        if (!one)
                        {
                            // A group with no substances returns a condition that matches no rows,
                            // before the gabon clause is appended.
                            return "0=1";
                        }
                    }
                    filter += ")";
                }
                else if (type == MedsListType.ATC)
                {
                    string atcCode;
                    // ATC tree tags hold the bare code as text while atcItems hold "code - name",
                    // so the code is cut before " -" when present. Codes shorter than 2 or exactly
                    // 5 characters must match exactly; others match as a prefix. Example: "C03 -
                    // name" gives atcCode "C03" and the condition like 'C03%', which also covers
                    // C03A and deeper codes.
                    if (item.Text.Contains(" -"))
                        atcCode = item.Text.Substring(0, item.Text.IndexOf(" -"));
                    else
                        atcCode = item.Text;

                    filter = "i._id IN (select ia.item_idx from items_atc ia where ia.atc_idx" + (atcCode.Length < 2 || atcCode.Length == 5 ? " = '" + atcCode.Replace("'", "''") + "'" : " like '" + atcCode.Replace("'", "''") + "%'") + ")";
                }
            }
            // Cases with no rule, such as OTHER entries from the NM list, end up with only the
            // gabon condition.
            if (string.IsNullOrEmpty(filter))
                filter = "i.gabon = 1";
            else
                filter += " and i.gabon = 1"; //Gabinet
            return filter;
        }

        private string GetRefundStr(int refundkind)
        {
            switch (refundkind)
            {
                case 0:
                    return " [B] "; //baza;
                case 1:
                    return " [R] "; //R;
                case 2:
                    return " [30%] "; //bn;
                case 3:
                    return " [50%] "; //50;
                default:
                    return ""; //n;
            }

        }

        /// <summary>
        /// Returns the live connection itself; closing it through this reference affects every
        /// method here, though CheckConnection reopens it for the lookups that call it.
        /// </summary>
        public DbConnection GetConnection()
        {
            return conn;
        }

        /// <summary>
        /// Value loaded by CacheCommons; 0 when the column was null or nothing was loaded.
        /// </summary>
        public long GetLastTimestamp()
        {
            return _lastTimestamp;
        }

        /// <summary>
        /// Holder used only by getItemsDescriptionForSubst: a description id plus the display name
        /// passed on to rendering; NameIn is always set to an empty string there.
        /// </summary>
        private class Subst
        {


            public int DescID { get; set; }

            public string NamePl { get; set; }

            public string NameIn { get; set; }
        }

    }
}
