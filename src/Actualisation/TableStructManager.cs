/*
 * Builds in-memory descriptions of database tables and serves them through two numeric lookups.
 * Each description holds a table name, a display name, the id columns and a list of typed columns.
 * The constructor runs InitialiseStructs, which fills 28 private descriptors and registers 23 of
 * them in DELTABS. GetTableStructForPayloadType covers payload numbers 1 to 28, and
 * GetTableStructForDelTab reads DELTABS; both return null for numbers they do not know. The two
 * numberings differ, but both lookups hand out the same descriptor objects, so a change made
 * through one is visible through the other.
 */
using System;
using System.Collections.Generic;

namespace torteNia.Actualisation {
    /// <summary>
    /// Both lookups return the descriptor objects themselves, not copies, so a caller that edits a
    /// returned descriptor changes it for every later lookup on this instance.
    /// </summary>
    public class TableStructManager {
        /// <summary>
        /// Public and mutable, so callers can add or replace entries after construction. Keys skip
        /// 6, 19 and 23, which makes GetTableStructForDelTab return null for those numbers.
        /// </summary>
        public Dictionary<int, TableStruct> DELTABS = new Dictionary<int, TableStruct>();
        /// <summary>
        /// Each field is created at declaration, before the constructor body runs. The init methods
        /// only set properties on these existing objects, which is why DELTABS can hold references
        /// to them whatever order the init methods run in.
        /// </summary>
        private TableStruct ATC = new TableStruct();
        private TableStruct PHARMAGRPS = new TableStruct();
        private TableStruct CONTENTS = new TableStruct();
        private TableStruct DECREES = new TableStruct();
        private TableStruct DISEASES = new TableStruct();
        private TableStruct FIRMS = new TableStruct();
        private TableStruct FORMS = new TableStruct();
        private TableStruct DOKTOP_DESCS = new TableStruct();
        private TableStruct DOKTOP_DESCS_KINDS = new TableStruct();
        private TableStruct DESCS_ATC = new TableStruct();
        private TableStruct DESCS_PG = new TableStruct();
        private TableStruct SUBSTS = new TableStruct();
        private TableStruct SUBSTS_DESCS = new TableStruct();
        private TableStruct SUBSTS_SYN = new TableStruct();
        private TableStruct SUBSTDEPENDS = new TableStruct();
        private TableStruct TRADENAMES = new TableStruct();
        private TableStruct ITEMS = new TableStruct();
        private TableStruct ITEMS_DESCS = new TableStruct();
        private TableStruct ITEMS_ATC = new TableStruct();
        private TableStruct ITEMS_PG = new TableStruct();
        private TableStruct REFUNDS = new TableStruct();
        private TableStruct ITEMS_NUMBERS = new TableStruct();
        private TableStruct RPNAMES = new TableStruct();
        private TableStruct REFUND_KIND_NAMES = new TableStruct();
        private TableStruct BANNERS = new TableStruct();
        private TableStruct ITEMS_PROMO = new TableStruct();
        private TableStruct DELS = new TableStruct();
        /// <summary>
        /// Besides DELS, this descriptor is one of five with no DELTABS key; the others are
        /// DOKTOP_DESCS_KINDS, RPNAMES and REFUND_KIND_NAMES. It is reachable only through payload
        /// type 1.
        /// </summary>
        private TableStruct DELTAB = new TableStruct();

        /// <summary>
        /// Every instance fills its descriptors here, so they are complete as soon as the
        /// constructor returns.
        /// </summary>
        public TableStructManager() {
            this.InitialiseStructs();
        }

        /// <summary>
        /// Payload numbers follow a different order from the DELTABS keys. For example, payload 3
        /// gives ATC while DELTABS key 3 gives ITEMS_ATC, and payload 19 gives REFUNDS while
        /// DELTABS key 1 also gives REFUNDS.
        /// </summary>
        public TableStruct GetTableStructForPayloadType(int payloadType) {
            switch(payloadType) {
                // Only payload types 1 and 2 reach DELTAB and DELS; neither descriptor appears in
                // DELTABS.
                case 1: return this.DELTAB;
                case 2: return this.DELS;
                case 3: return this.ATC;
                case 4: return this.CONTENTS;
                case 5: return this.DECREES;
                case 6: return this.DISEASES;
                case 7: return this.FIRMS;
                case 8: return this.FORMS;
                case 9: return this.DOKTOP_DESCS;
                case 10: return this.DOKTOP_DESCS_KINDS;
                case 11: return this.DESCS_ATC;
                case 12: return this.DESCS_PG;
                case 13: return this.ITEMS;
                case 14: return this.ITEMS_DESCS;
                case 15: return this.ITEMS_NUMBERS;
                case 16: return this.ITEMS_ATC;
                case 17: return this.ITEMS_PG;
                case 18: return this.PHARMAGRPS;
                case 19: return this.REFUNDS;
                case 20: return this.REFUND_KIND_NAMES;
                case 21: return this.RPNAMES;
                case 22: return this.SUBSTS;
                case 23: return this.SUBSTS_DESCS;
                case 24: return this.SUBSTS_SYN;
                case 25: return this.SUBSTDEPENDS;
                case 26: return this.TRADENAMES;
                case 27: return this.BANNERS;
                case 28: return this.ITEMS_PROMO;
            }

            // Any number outside 1 to 28, such as 0, a negative value or 29, falls through the
            // switch, so callers must check for null before using the result.
            return null;
        }

        /// <summary>
        /// Looks the key up in DELTABS, so the result depends on the current contents of the public
        /// dictionary and not on a fixed table.
        /// </summary>
        public TableStruct GetTableStructForDelTab(int deltabIdx) {
            // The ContainsKey check comes before the indexer because the Dictionary indexer throws
            // KeyNotFoundException on a missing key. A missing key such as 6 therefore yields null
            // instead.
            if (this.DELTABS.ContainsKey(deltabIdx))
                return this.DELTABS[deltabIdx];
            return null;
        }

        /// <summary>
        /// Run this only once per instance. initDeltabs uses Dictionary.Add, which throws
        /// ArgumentException on a key that is already present, and the constructor has already made
        /// one call.
        /// </summary>
        public void InitialiseStructs() {
            this.initAtc();
            this.initContents();
            this.initDecrees();
            this.initDeltab();
            // The call order does not matter here. initDeltabs stores references to field objects
            // that already exist, and the later init calls fill those same objects, so DELTABS
            // sees their final contents.
            this.initDeltabs();
            this.initDels();
            this.initDescsAtc();
            this.initDescsPg();
            this.initDiseases();
            this.initDoktopDescs();
            this.initDoktopDescsKinds();
            this.initFirms();
            this.initForms();
            this.initItems();
            this.initItemsAtc();
            this.initItemsDescs();
            this.initItemsNumbers();
            this.initItemsPg();
            this.initPharmaGrps();
            this.initRefundKinds();
            this.initRefunds();
            this.initRpNames();
            this.initSubstDepends();
            this.initSubsts();
            this.initSubstsDescs();
            this.initSubstsSyn();
            this.initTradenames();
            this.initBanners();
            this.initItemsPromo();
        }

        /// <summary>
        /// Payload 28 and DELTABS key 26. It has three integer columns, with _id at index 0.
        /// </summary>
        private void initItemsPromo() {
            this.ITEMS_PROMO.TableName = "items_promo";
            this.ITEMS_PROMO.HumanName = "inne";
            // Only this descriptor and BANNERS set ContainsBlob. Every other descriptor leaves the
            // property at whatever TableStruct gives it by default.
            this.ITEMS_PROMO.ContainsBlob = true;
            this.ITEMS_PROMO.IdColumns = new string[] { "_id" };
            // Each Columns array is allocated at its exact final length. Adding a column means
            // raising this size as well, or the extra assignment throws IndexOutOfRangeException
            // during construction. A slot left unassigned stays null.
            this.ITEMS_PROMO.Columns = new TableColumn[3];
            this.ITEMS_PROMO.Columns[0] = new TableColumn("_id", ColumnTypeEnum.INTEGER);
            this.ITEMS_PROMO.Columns[1] = new TableColumn("item_idx", ColumnTypeEnum.INTEGER);
            this.ITEMS_PROMO.Columns[2] = new TableColumn("subst_idx", ColumnTypeEnum.INTEGER);
        }

        /// <summary>
        /// Payload 27 and DELTABS key 25. It has eight columns and is the only descriptor with a
        /// BLOB column.
        /// </summary>
        private void initBanners() {
            this.BANNERS.TableName = "banners";
            this.BANNERS.HumanName = "inne";
            this.BANNERS.ContainsBlob = true;
            this.BANNERS.IdColumns = new string[] { "_id" };
            this.BANNERS.Columns = new TableColumn[8];
            this.BANNERS.Columns[0] = new TableColumn("_id", ColumnTypeEnum.INTEGER);
            this.BANNERS.Columns[1] = new TableColumn("tradenames", ColumnTypeEnum.STRING);
            this.BANNERS.Columns[2] = new TableColumn("substances", ColumnTypeEnum.STRING);
            this.BANNERS.Columns[3] = new TableColumn("banner_kind", ColumnTypeEnum.INTEGER);
            this.BANNERS.Columns[4] = new TableColumn("image_kind", ColumnTypeEnum.INTEGER);
            this.BANNERS.Columns[5] = new TableColumn("url", ColumnTypeEnum.STRING);
            this.BANNERS.Columns[6] = new TableColumn("description", ColumnTypeEnum.STRING);
            // The BLOB column sits last, at index 7, after the integer and string columns.
            this.BANNERS.Columns[7] = new TableColumn("image", ColumnTypeEnum.BLOB);
        }

        /// <summary>
        /// This method is public, but a second call fails on key 1 because Add rejects duplicate
        /// keys. Each entry stores the same object the matching field refers to.
        /// </summary>
        public void initDeltabs() {          
            // Here the numbering starts with REFUNDS at key 1, while payload 1 is DELTAB.
            this.DELTABS.Add(1, REFUNDS);
            this.DELTABS.Add(2, ITEMS_PG);
            this.DELTABS.Add(3, ITEMS_ATC);
            this.DELTABS.Add(4, ITEMS_DESCS);
            this.DELTABS.Add(5, ITEMS);
            // Key 6 is skipped, so GetTableStructForDelTab(6) returns null.
            this.DELTABS.Add(7, FORMS);
            this.DELTABS.Add(8, TRADENAMES);
            this.DELTABS.Add(9, SUBSTDEPENDS);
            this.DELTABS.Add(10, SUBSTS_SYN);
            this.DELTABS.Add(11, SUBSTS);
            this.DELTABS.Add(12, DESCS_PG);
            this.DELTABS.Add(13, DESCS_ATC);
            this.DELTABS.Add(14, DOKTOP_DESCS);
            this.DELTABS.Add(15, DISEASES);
            this.DELTABS.Add(16, FIRMS);
            this.DELTABS.Add(17, DECREES);
            this.DELTABS.Add(18, CONTENTS);
            // Key 19 is skipped between CONTENTS at 18 and PHARMAGRPS at 20.
            this.DELTABS.Add(20, PHARMAGRPS);
            this.DELTABS.Add(21, ATC);
            this.DELTABS.Add(22, ITEMS_NUMBERS);
            // Key 23 is skipped. SUBSTS_DESCS is key 24 here but payload 23.
            this.DELTABS.Add(24, SUBSTS_DESCS);
            this.DELTABS.Add(25, BANNERS);
            this.DELTABS.Add(26, ITEMS_PROMO);
        }

        /// <summary>
        /// Payload 3 and DELTABS key 21. It has five columns: an integer _id, three strings, and
        /// the integer gabon at index 4.
        /// </summary>
        private void initAtc() {
            this.ATC.TableName = "atc";
            this.ATC.HumanName = "grupy atc";
            // Every descriptor in this class uses the single id column _id.
            this.ATC.IdColumns = new string[] { "_id" };
            this.ATC.Columns = new TableColumn[5];
            this.ATC.Columns[0] = new TableColumn("_id", ColumnTypeEnum.INTEGER);
            this.ATC.Columns[1] = new TableColumn("code", ColumnTypeEnum.STRING);
            this.ATC.Columns[2] = new TableColumn("name", ColumnTypeEnum.STRING);
            this.ATC.Columns[3] = new TableColumn("name_en", ColumnTypeEnum.STRING);
            this.ATC.Columns[4] = new TableColumn("gabon", ColumnTypeEnum.INTEGER);
        }

        /// <summary>
        /// Payload 18 and DELTABS key 20. It has four columns, with two string name columns between
        /// _id and gabon.
        /// </summary>
        private void initPharmaGrps() {
            this.PHARMAGRPS.TableName = "pharmagrps";
            this.PHARMAGRPS.HumanName = "grupy farmakoterapeutyczne";
            this.PHARMAGRPS.IdColumns = new string[] { "_id" };
            this.PHARMAGRPS.Columns = new TableColumn[4];
            this.PHARMAGRPS.Columns[0] = new TableColumn("_id", ColumnTypeEnum.INTEGER);
            this.PHARMAGRPS.Columns[1] = new TableColumn("name", ColumnTypeEnum.STRING);
            this.PHARMAGRPS.Columns[2] = new TableColumn("name_plural", ColumnTypeEnum.STRING);
            this.PHARMAGRPS.Columns[3] = new TableColumn("gabon", ColumnTypeEnum.INTEGER);
        }

        /// <summary>
        /// Payload 4 and DELTABS key 18. It has two columns: the integer _id and the string name.
        /// </summary>
        private void initContents() {
            this.CONTENTS.TableName = "contents";
            this.CONTENTS.HumanName = "skład";
            this.CONTENTS.IdColumns = new string[] { "_id" };
            this.CONTENTS.Columns = new TableColumn[2];
            this.CONTENTS.Columns[0] = new TableColumn("_id", ColumnTypeEnum.INTEGER);
            this.CONTENTS.Columns[1] = new TableColumn("name", ColumnTypeEnum.STRING);
        }

        /// <summary>
        /// Payload 5 and DELTABS key 17. It has the same two-column layout as CONTENTS and FORMS.
        /// </summary>
        private void initDecrees() {
            this.DECREES.TableName = "decrees";
            this.DECREES.HumanName = "informacje dodatkowe";
            this.DECREES.IdColumns = new string[] { "_id" };
            this.DECREES.Columns = new TableColumn[2];
            this.DECREES.Columns[0] = new TableColumn("_id", ColumnTypeEnum.INTEGER);
            this.DECREES.Columns[1] = new TableColumn("name", ColumnTypeEnum.STRING);
        }

        /// <summary>
        /// Payload 6 and DELTABS key 15. After _id and name come three integer columns, at indexes
        /// 2 to 4.
        /// </summary>
        private void initDiseases() {
            this.DISEASES.TableName = "diseases";
            this.DISEASES.HumanName = "wskazania do refundacji";
            this.DISEASES.IdColumns = new string[] { "_id" };
            this.DISEASES.Columns = new TableColumn[5];
            this.DISEASES.Columns[0] = new TableColumn("_id", ColumnTypeEnum.INTEGER);
            this.DISEASES.Columns[1] = new TableColumn("name", ColumnTypeEnum.STRING);
            this.DISEASES.Columns[2] = new TableColumn("active", ColumnTypeEnum.INTEGER);
            this.DISEASES.Columns[3] = new TableColumn("indications_type", ColumnTypeEnum.INTEGER);
            this.DISEASES.Columns[4] = new TableColumn("persistent_type", ColumnTypeEnum.INTEGER);
        }

        /// <summary>
        /// Payload 7 and DELTABS key 16. It has three columns, ending with the integer gabon.
        /// </summary>
        private void initFirms() {
            this.FIRMS.TableName = "firms";
            this.FIRMS.HumanName = "producenci";
            this.FIRMS.IdColumns = new string[] { "_id" };
            this.FIRMS.Columns = new TableColumn[3];
            this.FIRMS.Columns[0] = new TableColumn("_id", ColumnTypeEnum.INTEGER);
            this.FIRMS.Columns[1] = new TableColumn("name", ColumnTypeEnum.STRING);
            this.FIRMS.Columns[2] = new TableColumn("gabon", ColumnTypeEnum.INTEGER);
        }

        /// <summary>
        /// Payload 8 and DELTABS key 7. It has two columns, _id and name.
        /// </summary>
        private void initForms() {
            this.FORMS.TableName = "forms";
            this.FORMS.HumanName = "postacie";
            this.FORMS.IdColumns = new string[] { "_id" };
            this.FORMS.Columns = new TableColumn[2];
            this.FORMS.Columns[0] = new TableColumn("_id", ColumnTypeEnum.INTEGER);
            this.FORMS.Columns[1] = new TableColumn("name", ColumnTypeEnum.STRING);
        }

        /// <summary>
        /// Payload 9 and DELTABS key 14. It is the only descriptor that sets DelsTables and
        /// DelsColumns.
        /// </summary>
        private void initDoktopDescs() {
            this.DOKTOP_DESCS.TableName = "doktop_descs";
            this.DOKTOP_DESCS.HumanName = "opisy";
            this.DOKTOP_DESCS.IdColumns = new string[] { "_id" };
            this.DOKTOP_DESCS.Columns = new TableColumn[4];
            this.DOKTOP_DESCS.Columns[0] = new TableColumn("_id", ColumnTypeEnum.INTEGER);
            this.DOKTOP_DESCS.Columns[1] = new TableColumn("desc_id", ColumnTypeEnum.INTEGER);
            this.DOKTOP_DESCS.Columns[2] = new TableColumn("col_idx", ColumnTypeEnum.INTEGER);
            this.DOKTOP_DESCS.Columns[3] = new TableColumn("name", ColumnTypeEnum.STRING);
            // Both arrays hold two entries listed in matching order, so doktop_descs lines up with
            // desc_id and doktop_descs_kinds lines up with desc_idx. Keep both arrays the same
            // length when editing.
            this.DOKTOP_DESCS.DelsTables = new string[] { "doktop_descs", "doktop_descs_kinds" };
            // The second name, desc_idx, matches column 1 of DOKTOP_DESCS_KINDS. The first name,
            // desc_id, matches column 1 of DOKTOP_DESCS itself.
            this.DOKTOP_DESCS.DelsColumns = new string[] { "desc_id", "desc_idx" };
        }

        /// <summary>
        /// Payload 10. It has no DELTABS key, so GetTableStructForDelTab can never return it. It
        /// has three integer columns.
        /// </summary>
        private void initDoktopDescsKinds() {
            this.DOKTOP_DESCS_KINDS.TableName = "doktop_descs_kinds";
            this.DOKTOP_DESCS_KINDS.HumanName = "rodzaje opisów";
            this.DOKTOP_DESCS_KINDS.IdColumns = new string[] { "_id" };
            this.DOKTOP_DESCS_KINDS.Columns = new TableColumn[3];
            this.DOKTOP_DESCS_KINDS.Columns[0] = new TableColumn("_id", ColumnTypeEnum.INTEGER);
            this.DOKTOP_DESCS_KINDS.Columns[1] = new TableColumn("desc_idx", ColumnTypeEnum.INTEGER);
            this.DOKTOP_DESCS_KINDS.Columns[2] = new TableColumn("kind", ColumnTypeEnum.INTEGER);
        }

        /// <summary>
        /// Payload 11 and DELTABS key 13. It has three columns.
        /// </summary>
        private void initDescsAtc() {
            this.DESCS_ATC.TableName = "descs_atc";
            this.DESCS_ATC.HumanName = "opisy grup atc";
            this.DESCS_ATC.IdColumns = new string[] { "_id" };
            this.DESCS_ATC.Columns = new TableColumn[3];
            this.DESCS_ATC.Columns[0] = new TableColumn("_id", ColumnTypeEnum.INTEGER);
            this.DESCS_ATC.Columns[1] = new TableColumn("desc_idx", ColumnTypeEnum.INTEGER);
            // atc_idx is typed STRING here and in ITEMS_ATC, unlike the other _idx columns, which
            // are INTEGER.
            this.DESCS_ATC.Columns[2] = new TableColumn("atc_idx", ColumnTypeEnum.STRING);
        }

        /// <summary>
        /// Payload 12 and DELTABS key 12, the one descriptor whose two numbers are equal. It has
        /// four integer columns, the same shape as ITEMS_PG.
        /// </summary>
        private void initDescsPg() {
            this.DESCS_PG.TableName = "descs_pg";
            this.DESCS_PG.HumanName = "opisy grup farmakoterapeutycznych";
            this.DESCS_PG.IdColumns = new string[] { "_id" };
            this.DESCS_PG.Columns = new TableColumn[4];
            this.DESCS_PG.Columns[0] = new TableColumn("_id", ColumnTypeEnum.INTEGER);
            this.DESCS_PG.Columns[1] = new TableColumn("desc_idx", ColumnTypeEnum.INTEGER);
            this.DESCS_PG.Columns[2] = new TableColumn("pharmagrp_idx", ColumnTypeEnum.INTEGER);
            this.DESCS_PG.Columns[3] = new TableColumn("sort", ColumnTypeEnum.INTEGER);
        }

        /// <summary>
        /// Payload 22 and DELTABS key 11. It has seven columns: three string names at indexes 1 to
        /// 3, then three integers.
        /// </summary>
        private void initSubsts() {
            this.SUBSTS.TableName = "substs";
            this.SUBSTS.HumanName = "substancje";
            this.SUBSTS.IdColumns = new string[] { "_id" };
            this.SUBSTS.Columns = new TableColumn[7];
            this.SUBSTS.Columns[0] = new TableColumn("_id", ColumnTypeEnum.INTEGER);
            this.SUBSTS.Columns[1] = new TableColumn("name_pl", ColumnTypeEnum.STRING);
            this.SUBSTS.Columns[2] = new TableColumn("name_in", ColumnTypeEnum.STRING);
            this.SUBSTS.Columns[3] = new TableColumn("name_la", ColumnTypeEnum.STRING);
            this.SUBSTS.Columns[4] = new TableColumn("desc_idx", ColumnTypeEnum.INTEGER);
            this.SUBSTS.Columns[5] = new TableColumn("psycho", ColumnTypeEnum.INTEGER);
            this.SUBSTS.Columns[6] = new TableColumn("gabon", ColumnTypeEnum.INTEGER);
        }

        /// <summary>
        /// Payload 24 and DELTABS key 10. It has four columns, with the string name_in at index 2.
        /// </summary>
        private void initSubstsSyn() {
            this.SUBSTS_SYN.TableName = "substs_syn";
            this.SUBSTS_SYN.HumanName = "synonimy substancji";
            this.SUBSTS_SYN.IdColumns = new string[] { "_id" };
            this.SUBSTS_SYN.Columns = new TableColumn[4];
            this.SUBSTS_SYN.Columns[0] = new TableColumn("_id", ColumnTypeEnum.INTEGER);
            this.SUBSTS_SYN.Columns[1] = new TableColumn("subst_idx", ColumnTypeEnum.INTEGER);
            this.SUBSTS_SYN.Columns[2] = new TableColumn("name_in", ColumnTypeEnum.STRING);
            this.SUBSTS_SYN.Columns[3] = new TableColumn("gabon", ColumnTypeEnum.INTEGER);
        }

        /// <summary>
        /// Payload 25 and DELTABS key 9. It has three integer columns.
        /// </summary>
        private void initSubstDepends() {
            this.SUBSTDEPENDS.TableName = "substdepends";
            this.SUBSTDEPENDS.HumanName = "substancje złożone";
            this.SUBSTDEPENDS.IdColumns = new string[] { "_id" };
            this.SUBSTDEPENDS.Columns = new TableColumn[3];
            this.SUBSTDEPENDS.Columns[0] = new TableColumn("_id", ColumnTypeEnum.INTEGER);
            this.SUBSTDEPENDS.Columns[1] = new TableColumn("subst_idx", ColumnTypeEnum.INTEGER);
            this.SUBSTDEPENDS.Columns[2] = new TableColumn("contain_idx", ColumnTypeEnum.INTEGER);
        }

        /// <summary>
        /// Payload 26 and DELTABS key 8. It has five columns; name_sort is INTEGER even though it
        /// sits beside two string name columns.
        /// </summary>
        private void initTradenames() {
            this.TRADENAMES.TableName = "tradenames";
            this.TRADENAMES.HumanName = "nazwy handlowe";
            this.TRADENAMES.IdColumns = new string[] { "_id" };
            this.TRADENAMES.Columns = new TableColumn[5];
            this.TRADENAMES.Columns[0] = new TableColumn("_id", ColumnTypeEnum.INTEGER);
            this.TRADENAMES.Columns[1] = new TableColumn("name", ColumnTypeEnum.STRING);
            this.TRADENAMES.Columns[2] = new TableColumn("name_sufix", ColumnTypeEnum.STRING);
            this.TRADENAMES.Columns[3] = new TableColumn("name_sort", ColumnTypeEnum.INTEGER);
            this.TRADENAMES.Columns[4] = new TableColumn("gabon", ColumnTypeEnum.INTEGER);
        }

        /// <summary>
        /// Payload 13 and DELTABS key 5. At 15 columns this is the widest descriptor, so the array
        /// size of 15 must follow any column added or removed.
        /// </summary>
        private void initItems() {
            this.ITEMS.TableName = "items";
            this.ITEMS.HumanName = "preparaty";
            this.ITEMS.IdColumns = new string[] { "_id" };
            this.ITEMS.Columns = new TableColumn[15];
            this.ITEMS.Columns[0] = new TableColumn("_id", ColumnTypeEnum.INTEGER);
            this.ITEMS.Columns[1] = new TableColumn("tradename_idx", ColumnTypeEnum.INTEGER);
            this.ITEMS.Columns[2] = new TableColumn("subst_idx", ColumnTypeEnum.INTEGER);
            this.ITEMS.Columns[3] = new TableColumn("firm_idx", ColumnTypeEnum.INTEGER);
            this.ITEMS.Columns[4] = new TableColumn("form_idx", ColumnTypeEnum.INTEGER);
            this.ITEMS.Columns[5] = new TableColumn("dose", ColumnTypeEnum.STRING);
            this.ITEMS.Columns[6] = new TableColumn("contents_idx", ColumnTypeEnum.INTEGER);
            this.ITEMS.Columns[7] = new TableColumn("pack", ColumnTypeEnum.STRING);
            this.ITEMS.Columns[8] = new TableColumn("status_idx", ColumnTypeEnum.INTEGER);
            // retailprice is one of only three REAL columns in the class; ref_limit and ref_price
            // in REFUNDS are the other two.
            this.ITEMS.Columns[9] = new TableColumn("retailprice", ColumnTypeEnum.REAL);
            this.ITEMS.Columns[10] = new TableColumn("warning", ColumnTypeEnum.INTEGER);
            this.ITEMS.Columns[11] = new TableColumn("abn_st", ColumnTypeEnum.INTEGER);
            this.ITEMS.Columns[12] = new TableColumn("rp_st", ColumnTypeEnum.INTEGER);
            this.ITEMS.Columns[13] = new TableColumn("lz", ColumnTypeEnum.INTEGER);
            this.ITEMS.Columns[14] = new TableColumn("gabon", ColumnTypeEnum.INTEGER);
        }

        /// <summary>
        /// Payload 14 and DELTABS key 4. It has three integer columns.
        /// </summary>
        private void initItemsDescs() {
            this.ITEMS_DESCS.TableName = "items_descs";
            this.ITEMS_DESCS.HumanName = "opisy preparatów";
            this.ITEMS_DESCS.IdColumns = new string[] { "_id" };
            this.ITEMS_DESCS.Columns = new TableColumn[3];
            this.ITEMS_DESCS.Columns[0] = new TableColumn("_id", ColumnTypeEnum.INTEGER);
            this.ITEMS_DESCS.Columns[1] = new TableColumn("item_idx", ColumnTypeEnum.INTEGER);
            this.ITEMS_DESCS.Columns[2] = new TableColumn("desc_idx", ColumnTypeEnum.INTEGER);
        }

        /// <summary>
        /// Payload 23 and DELTABS key 24. Its column layout matches ITEMS_DESCS exactly.
        /// </summary>
        private void initSubstsDescs() {
            this.SUBSTS_DESCS.TableName = "substs_descs";
            this.SUBSTS_DESCS.HumanName = "opisy substancji";
            this.SUBSTS_DESCS.IdColumns = new string[] { "_id" };
            this.SUBSTS_DESCS.Columns = new TableColumn[3];
            this.SUBSTS_DESCS.Columns[0] = new TableColumn("_id", ColumnTypeEnum.INTEGER);
            this.SUBSTS_DESCS.Columns[1] = new TableColumn("item_idx", ColumnTypeEnum.INTEGER);
            this.SUBSTS_DESCS.Columns[2] = new TableColumn("desc_idx", ColumnTypeEnum.INTEGER);
        }

        /// <summary>
        /// Payload 16 and DELTABS key 3. It has three columns, with a string column at index 2.
        /// </summary>
        private void initItemsAtc() {
            this.ITEMS_ATC.TableName = "items_atc";
            this.ITEMS_ATC.HumanName = "preparaty w atc";
            this.ITEMS_ATC.IdColumns = new string[] { "_id" };
            this.ITEMS_ATC.Columns = new TableColumn[3];
            this.ITEMS_ATC.Columns[0] = new TableColumn("_id", ColumnTypeEnum.INTEGER);
            this.ITEMS_ATC.Columns[1] = new TableColumn("item_idx", ColumnTypeEnum.INTEGER);
            this.ITEMS_ATC.Columns[2] = new TableColumn("atc_idx", ColumnTypeEnum.STRING);
        }

        /// <summary>
        /// Payload 17 and DELTABS key 2. It has four integer columns.
        /// </summary>
        private void initItemsPg() {
            this.ITEMS_PG.TableName = "items_pg";
            this.ITEMS_PG.HumanName = "preparaty w grupach farmakoterapeutycznych";
            this.ITEMS_PG.IdColumns = new string[] { "_id" };
            this.ITEMS_PG.Columns = new TableColumn[4];
            this.ITEMS_PG.Columns[0] = new TableColumn("_id", ColumnTypeEnum.INTEGER);
            this.ITEMS_PG.Columns[1] = new TableColumn("item_idx", ColumnTypeEnum.INTEGER);
            this.ITEMS_PG.Columns[2] = new TableColumn("pharmagrp_idx", ColumnTypeEnum.INTEGER);
            this.ITEMS_PG.Columns[3] = new TableColumn("sort", ColumnTypeEnum.INTEGER);
        }

        /// <summary>
        /// Payload 19 and DELTABS key 1. It has eight columns, mixing integer references, one
        /// string and two REAL values at indexes 6 and 7.
        /// </summary>
        private void initRefunds() {
            this.REFUNDS.TableName = "refunds";
            this.REFUNDS.HumanName = "refundacje";
            this.REFUNDS.IdColumns = new string[] { "_id" };
            this.REFUNDS.Columns = new TableColumn[8];
            this.REFUNDS.Columns[0] = new TableColumn("_id", ColumnTypeEnum.INTEGER);
            this.REFUNDS.Columns[1] = new TableColumn("item_idx", ColumnTypeEnum.INTEGER);
            this.REFUNDS.Columns[2] = new TableColumn("decree_idx", ColumnTypeEnum.INTEGER);
            this.REFUNDS.Columns[3] = new TableColumn("decree_no", ColumnTypeEnum.STRING);
            this.REFUNDS.Columns[4] = new TableColumn("refund_kind", ColumnTypeEnum.INTEGER);
            this.REFUNDS.Columns[5] = new TableColumn("disease_idx", ColumnTypeEnum.INTEGER);
            this.REFUNDS.Columns[6] = new TableColumn("ref_limit", ColumnTypeEnum.REAL);
            this.REFUNDS.Columns[7] = new TableColumn("ref_price", ColumnTypeEnum.REAL);
        }

        /// <summary>
        /// Payload 15 and DELTABS key 22. ean13 is stored as STRING, not INTEGER.
        /// </summary>
        private void initItemsNumbers() {
            this.ITEMS_NUMBERS.TableName = "items_numbers";
            this.ITEMS_NUMBERS.HumanName = "kody kreskowe";
            this.ITEMS_NUMBERS.IdColumns = new string[] { "_id" };
            this.ITEMS_NUMBERS.Columns = new TableColumn[3];
            this.ITEMS_NUMBERS.Columns[0] = new TableColumn("_id", ColumnTypeEnum.INTEGER);
            this.ITEMS_NUMBERS.Columns[1] = new TableColumn("item_idx", ColumnTypeEnum.INTEGER);
            this.ITEMS_NUMBERS.Columns[2] = new TableColumn("ean13", ColumnTypeEnum.STRING);
        }

        /// <summary>
        /// Payload 1. It has no DELTABS key and four columns: the integer _id, two strings and the
        /// integer priority.
        /// </summary>
        private void initDeltab() {
            this.DELTAB.TableName = "deltab";
            this.DELTAB.HumanName = "tabele";
            this.DELTAB.IdColumns = new string[] { "_id" };
            this.DELTAB.Columns = new TableColumn[4];
            this.DELTAB.Columns[0] = new TableColumn("_id", ColumnTypeEnum.INTEGER);
            this.DELTAB.Columns[1] = new TableColumn("tabname", ColumnTypeEnum.STRING);
            this.DELTAB.Columns[2] = new TableColumn("idname", ColumnTypeEnum.STRING);
            this.DELTAB.Columns[3] = new TableColumn("priority", ColumnTypeEnum.INTEGER);
        }

        /// <summary>
        /// Payload 2. It has no DELTABS key. Its two integer columns are deltab_idx and idx.
        /// </summary>
        private void initDels() {
            this.DELS.TableName = "";
            this.DELS.HumanName = "rekordy do usunięcia";
            // IdColumns names _id, but Columns holds only deltab_idx and idx.
            this.DELS.IdColumns = new string[] { "_id" };
            this.DELS.Columns = new TableColumn[2];
            this.DELS.Columns[0] = new TableColumn("deltab_idx", ColumnTypeEnum.INTEGER);
            this.DELS.Columns[1] = new TableColumn("idx", ColumnTypeEnum.INTEGER);
        }

        /// <summary>
        /// Payload 21. It has no DELTABS key and four columns, three of them strings.
        /// </summary>
        private void initRpNames() {
            this.RPNAMES.TableName = "rp_names";
            this.RPNAMES.HumanName = "dostępność";
            this.RPNAMES.IdColumns = new string[] { "_id" };
            this.RPNAMES.Columns = new TableColumn[4];
            this.RPNAMES.Columns[0] = new TableColumn("_id", ColumnTypeEnum.INTEGER);
            this.RPNAMES.Columns[1] = new TableColumn("name", ColumnTypeEnum.STRING);
            this.RPNAMES.Columns[2] = new TableColumn("name_short", ColumnTypeEnum.STRING);
            this.RPNAMES.Columns[3] = new TableColumn("name_info", ColumnTypeEnum.STRING);
        }

        /// <summary>
        /// Payload 20. It has no DELTABS key and three columns: the integer _id and two strings.
        /// </summary>
        private void initRefundKinds() {
            this.REFUND_KIND_NAMES.TableName = "refund_kind_names";
            this.REFUND_KIND_NAMES.HumanName = "rodzaje refundacji";
            this.REFUND_KIND_NAMES.IdColumns = new string[] { "_id" };
            this.REFUND_KIND_NAMES.Columns = new TableColumn[3];
            this.REFUND_KIND_NAMES.Columns[0] = new TableColumn("_id", ColumnTypeEnum.INTEGER);
            this.REFUND_KIND_NAMES.Columns[1] = new TableColumn("shortname", ColumnTypeEnum.STRING);
            this.REFUND_KIND_NAMES.Columns[2] = new TableColumn("name", ColumnTypeEnum.STRING);
        }
    }
}
