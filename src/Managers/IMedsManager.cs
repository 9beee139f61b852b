using System;
using System.Collections.Generic;
using System.Windows.Forms;
using torteNia.DAL.Types;

namespace torteNia.DAL.Managers {
    public interface IMedsManager {
        void CreateContext(string server, string user, string passwd);
        void CacheCommons();
        void CacheSubstDepends();
        void CacheOther();
        void CacheTradeNames();
        void CacheATC();
        void CacheSubsts();
        void MergeUniList();
        List<MedsListItem> GetFullList(MedsListType type);
        List<MedsListItem> GetFilteredList(MedsListType type, string filter);
        void GetGridItemsForMedListItem(ref List<MedGridItem> items, MedsListItem item, MedsListType type);
        void Close(bool closeConnection);
        SubstAndItemInfo GetEmptyItem();
        SubstAndItemInfo GetItem(int itemid, int substId, int contentId);
        string GetSubstDescription(int id, MedsItemType type);
        string GetItemDescription(int id, string pl, int shortDescIdx, bool vertical);
        TreeNode GetAtcTree();
        string GetItemShortDescription(int itemShortDescId, string name);
        bool SubstHasDescription(MedsListItem item);
        string GetRPDescription(string value);
        DateTime GetLastUpdate();
        Int64 GetLastTimestamp();
        string GetLastDecreeDescription();
        int GetLastDecree();
        System.Data.Common.DbConnection GetConnection();
    }
}
