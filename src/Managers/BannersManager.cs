/*
 * Loads banners from the meds database once and keeps them in a static list, which the Banners
 * getter fills on first access.
 */
using System;
using System.Collections.Generic;
using torteNia.DAL.Types;
using System.Data.Common;
using torteNia.Utils;

namespace torteNia.DAL.Managers{
	public static class BannersManager
	{
		private static List<Banner> _banners;
		
		private static void CacheBanners()
		{
			try {
				
				// The list exists before querying, so after a failure the getter returns the rows
				// read so far and never reloads.
				_banners = new List<Banner>();
				using(DbCommand cmd = AppContext.GetMedsManager().GetConnection().CreateCommand()) {
					// An empty Sponsor selects rows with a null description; otherwise the sponsor
					// is matched through a parameter.
					cmd.CommandText = string.Format("select _id, tradenames, substances, image from banners where image_kind = 3 and description {0}",AppContext.Sponsor.Length==0?"is null":"= @sponsor");
					if (AppContext.Sponsor.Length > 0) {
						DbParameter sponsorParam = cmd.CreateParameter();
						sponsorParam.ParameterName = "@sponsor";
						sponsorParam.Value = AppContext.Sponsor;
						cmd.Parameters.Add(sponsorParam);
					}
					using(DbDataReader rdr = cmd.ExecuteReader()) {
						while(rdr.Read()) {
							Banner b = new Banner();
							b.Id = Convert.ToInt32(rdr["_id"]);
							b.ImageSetter = (byte[])rdr["image"];
							// Substances hold pipe-separated ids, e.g. "12|7|" passes 12 then 7 to
							// SubstIdSetter; a non-numeric entry throws and ends loading.
							foreach (string ss in Convert.ToString(rdr["substances"]).Split("|".ToCharArray(),StringSplitOptions.RemoveEmptyEntries)) {
								b.SubstIdSetter = Int32.Parse(ss);
							}
							b.DrugNames = Convert.ToString(rdr["tradenames"]);
							_banners.Add(b);
						}
					}
				}
			}
			catch (Exception e){
				Logger.LogError(e,"Error in BannersManager.CacheBanners");
			}
		}
		
		public static List<Banner> Banners {
			get { 
				if (_banners == null) CacheBanners(); 
				return _banners;
			}
			// Assigning null makes the next get reload.
			set { _banners = value;} 
		} 
	}
}
