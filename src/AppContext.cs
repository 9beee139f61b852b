/*
 * Holds app-wide state: a doctor flag, sponsor and login texts, and one shared meds manager.
 * GetMedsManager creates that manager on its first call and hands the same one to every later
 * caller.
 */
using System;
using torteNia.DAL.Managers;
using torteNia.Utils;

namespace torteNia
{
    public static class AppContext
    {
        private static IMedsManager medsManager;

        public static bool IsDoctor { get; set; }

        public static string Sponsor { get; set; } = "";

        public static string Login { get; set; } = "";

        public static IMedsManager GetMedsManager()
        {
            if (medsManager == null)
            {
                // The manager is stored only after CreateContext succeeds. If either step throws,
                // the error is logged, the field stays null, null is returned, and the next call
                // tries again.
                try
                {
                    CachedSqliteManager manager = new CachedSqliteManager();
                    manager.CreateContext("", "", "");
                    medsManager = manager;
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex, "Error in AppContext.GetMedsManager");
                }
            }
            return medsManager;
        }
    }
}
