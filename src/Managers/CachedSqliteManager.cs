/*
 * Puts text cache files in front of the SQLite medicine lists. Each override checks a file in the
 * shared cache folder and loads from it when its header is fresh; otherwise it calls the base
 * loader and rewrites the file from the lists that loader filled. A file header has two lines, the
 * _lastUpdate timestamp and the format number, followed by '#'-separated rows of id, substance id,
 * item type, text and sometimes a fifth column. Files are windows-1250 text. Writers fill a .tmp
 * file and then move it into place.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using torteNia.DAL.Types;
using System.Globalization;
using torteNia.Utils;

namespace torteNia.DAL.Managers
{
	public class CachedSqliteManager:SqliteMedsManager
	{
		private string _cacheDir;
		private string _tradenamesCache;
		private string _substsCache;
		private string _substContainedCache;
		private string _substDependsCache;
        public CachedSqliteManager()
		{
			// The same cache folder AuthorisationManager uses; it holds four list files.
			_cacheDir = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),"torteNia"),"cache");
            _tradenamesCache = Path.Combine(_cacheDir, "UNI.dat");
			_substsCache = Path.Combine(_cacheDir, "SUBSTS.dat");
			_substContainedCache = Path.Combine(_cacheDir, "SUBSTCONTAIN.dat");
			_substDependsCache = Path.Combine(_cacheDir, "SUBSTDPEND.dat");
			if(!Directory.Exists(_cacheDir)) Directory.CreateDirectory(_cacheDir);
		}
		
		public CachedSqliteManager(string connectionString):base(connectionString)
		{
			_cacheDir = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),"torteNia"),"cache");
            _tradenamesCache = Path.Combine(_cacheDir, "UNI.dat");
			_substsCache = Path.Combine(_cacheDir, "SUBSTS.dat");
			_substContainedCache = Path.Combine(_cacheDir, "SUBSTCONTAIN.dat");
			_substDependsCache = Path.Combine(_cacheDir, "SUBSTDPEND.dat");
			if(!Directory.Exists(_cacheDir)) Directory.CreateDirectory(_cacheDir);
		}

		/// <summary>
		/// Files written with a lower format number are treated as stale and rebuilt, so raising
		/// this forces every cache to be regenerated.
		/// </summary>
		private int CACHE_FORMAT = 2;
		/// <summary>
		/// Only the contained file carries a header, so its timestamp stands for both files. On a
		/// miss, or when loading throws, the base class refills substContained and substDepends
		/// from the database and both files are rewritten.
		/// </summary>
		public override void CacheSubstDepends()
		{
			try {
				if(System.IO.File.Exists(_substContainedCache) && System.IO.File.Exists(_substDependsCache)) {
					int version = 0;
					DateTime updt = getUpdateTime(_substContainedCache, out version);
					if(updt >= _lastUpdate && version >= CACHE_FORMAT )	{
						loadSubstDependsList(_substContainedCache, _substDependsCache);
						return;
					}
				}
			}
			catch(Exception ex) {
				Logger.LogError(ex,"Exception in CachedFirebirdMedsManager.CacheSubstDepends()");
			}

			base.CacheSubstDepends();
			CacheSubstDependsList();
		}
		
		private void CacheSubstDependsList()
		{
			try {
				using(FileStream fs = new FileStream(_substContainedCache + ".tmp",FileMode.Create))
				using(StreamWriter sw = new StreamWriter(fs,Encoding.GetEncoding("windows-1250"))) {
					// Writing _lastUpdate means the next getUpdateTime returns an equal time,
					// which passes the freshness test.
					sw.WriteLine(_lastUpdate.ToString("yyyy-MM-dd HH:mm:ss"));
					sw.WriteLine(CACHE_FORMAT.ToString());
					foreach (int substId in substContained.Keys) {
						foreach (MedsListItem item in substContained[substId]) {
							sw.WriteLine("{0}#{1}#{2}#{3}#{4}",item.Id,item.SubstId,(int)item.Type,item.Text,substId);
						}
					}
				}
				
				// The depends file has no header. Each row's fifth column is the dictionary key,
				// so "12#34#1#Name#7" is added to the list under key 7.
				using(FileStream fs = new FileStream(_substDependsCache,FileMode.Create))
				using(StreamWriter sw = new StreamWriter(fs,Encoding.GetEncoding("windows-1250"))) {
					foreach (int substId in substDepends.Keys) {
						foreach (MedsListItem item in substDepends[substId]) {
							sw.WriteLine("{0}#{1}#{2}#{3}#{4}",item.Id,item.SubstId,(int)item.Type,item.Text,substId);
						}
					}
				}
				// the file with the header goes in place last, when both are whole
				File.Delete(_substContainedCache);
				File.Move(_substContainedCache + ".tmp", _substContainedCache);
			}
			catch(Exception ex) {
				Logger.LogError(ex,"Exception in CachedFirebirdMedsManager.CacheSubstDependsList()");
			}
		}
		
		public override void CacheSubsts()
		{
			try {
				if(System.IO.File.Exists(_substsCache)) {
					int version = 0;
					DateTime updt = getUpdateTime(_substsCache, out version);
					if(updt >= _lastUpdate && version >= CACHE_FORMAT )	{
						loadSubstList(_substsCache);
						return;
					}
				}
			}
			catch(Exception ex) {
				Logger.LogError(ex,"Exception in CachedFirebirdMedsManager.CacheSubsts()");
			}
			
			base.CacheSubsts();
			CacheSubstsList();
		}
		
		/// <summary>
		/// Skips the base load when UNI.dat is fresh, because MergeUniList then fills tradeNames
		/// from that file.
		/// </summary>
		public override void CacheTradeNames()
		{
			if(System.IO.File.Exists(_tradenamesCache)) {
				int version = 0;
				DateTime updt = getUpdateTime(_tradenamesCache, out version);
				if(updt >= _lastUpdate && version >= CACHE_FORMAT )	
					return;
			}
			
			base.CacheTradeNames();
		}
		
		/// <summary>
		/// On a fresh cache, uniList and tradeNames are loaded from UNI.dat. Otherwise the base
		/// merge runs and CacheUniList rewrites the file.
		/// </summary>
		public override void MergeUniList()
		{
			try {
				if(System.IO.File.Exists(_tradenamesCache)) {
					int version = 0;
					DateTime updt = getUpdateTime(_tradenamesCache, out version);
					if(updt >= _lastUpdate && version >= CACHE_FORMAT )	{
						loadUniList(_tradenamesCache);
						return;
					}
				}
			}
			catch(Exception ex) {
				Logger.LogError(ex,"Exception in CachedFirebirdMedsManager.MergeUniList()");
			}
			base.MergeUniList();
			CacheUniList();
		}

		/// <summary>
		/// Reads the two header lines with the reader's default encoding. An unreadable file leaves
		/// version at 0, below CACHE_FORMAT, so callers rebuild.
		/// </summary>
		private DateTime getUpdateTime(string cache, out int version)
		{
			DateTime dt = DateTime.MinValue;
			version = 0;
			try {
				using(StreamReader sr = new StreamReader(cache)) {
					DateTime.TryParseExact(sr.ReadLine(),"yyyy-MM-dd HH:mm:ss",CultureInfo.InvariantCulture,DateTimeStyles.None,out dt);
					int.TryParse(sr.ReadLine(),out version);
					sr.Close();
				}
			}
			catch (Exception ex) {
                Logger.LogError(ex, "Exception in CachedFirebirdMedsManager.getUpdateTime()");
			}
			return dt;
		}
		
		/// <summary>
		/// Header lines contain no '#', so parseUniRow drops them.
		/// </summary>
		private void loadUniList(string cache)
		{
			using(StreamReader sr = new StreamReader(cache,Encoding.GetEncoding("windows-1250"))) {
				string row;
				while((row = sr.ReadLine()) != null) {
					string[] rowArray = row.Split(new char[]{'#'});
					
					MedsListItem item = parseUniRow(rowArray);
					if(item != null) {
						// The same item object goes into both lists, so uniList also sees the text
						// changed by ReplaceSymbols.
						if(item.Type == MedsItemType.TRADENAME) {
							item.Text = StringUtils.ReplaceSymbols(item.Text);
							tradeNames.Add(item);
						}
						uniList.Add(item);
					}
				}
				sr.Close();
			}
		}
		
		/// <summary>
		/// Rows need exactly five parts and a numeric fifth column. A text containing '#' produces
		/// more parts, so that row is skipped.
		/// </summary>
		private void loadSubstDependsList(string containedCache, string dependsCache)
		{
			using(StreamReader sr = new StreamReader(containedCache,Encoding.GetEncoding("windows-1250"))) {
				string row;
				while((row = sr.ReadLine()) != null) {
					string[] rowArray = row.Split(new char[]{'#'});
					
					MedsListItem item = parseUniRow(rowArray);
					if(rowArray.Length == 5) {
						int substId = 0;
						if(int.TryParse(rowArray[4],out substId) && item!=null) {
							if(!substContained.ContainsKey(substId))
								substContained[substId] = new List<MedsListItem>();
							substContained[substId].Add(item);
						}
					}
				}
				sr.Close();
			}
			
			using(StreamReader sr = new StreamReader(dependsCache,Encoding.GetEncoding("windows-1250"))) {
				string row;
				while((row = sr.ReadLine()) != null) {
					string[] rowArray = row.Split(new char[]{'#'});
					
					MedsListItem item = parseUniRow(rowArray);
					if(rowArray.Length == 5) {
						int substId = 0;
						if(int.TryParse(rowArray[4],out substId) && item!=null) {
							if(!substDepends.ContainsKey(substId))
								substDepends[substId] = new List<MedsListItem>();
							substDepends[substId].Add(item);
						}
					}
				}
				sr.Close();
			}
		}

		private void loadSubstList(string cache)
		{
			using(StreamReader sr = new StreamReader(cache,Encoding.GetEncoding("windows-1250"))) {
				string row;
				while((row = sr.ReadLine()) != null) {
					string[] rowArray = row.Split(new char[]{'#'});
					
					MedsListItem item = parseUniRow(rowArray);
					if(rowArray.Length == 5) {
						// A fifth column of "1" puts the item in substs; any other value puts it
						// in mSubsts, matching CacheSubstsList.
						bool isMedicament = rowArray[4]=="1"?true:false;
						if(item!=null) {
							if(isMedicament)
								substs.Add(item);
							else
								mSubsts.Add(item);
						}
					}
				}		
			}
		}
		
		/// <summary>
		/// Needs at least four parts. Unparsable or empty ids stay -1, and the type defaults to
		/// TRADENAME. A row is kept when either id is positive: "0#15#2#X" is kept with id 0 and
		/// substance id 15.
		/// </summary>
		private MedsListItem parseUniRow(string[] row)
		{
			int id = -1;
			int substId = -1;
			int rowType= 0;
			MedsItemType type = MedsItemType.TRADENAME;
			if(row.Length < 4) return null;
			if(!string.IsNullOrEmpty(row[0])) int.TryParse(row[0], out id);
			if(!string.IsNullOrEmpty(row[1])) int.TryParse(row[1], out substId);
			if(!string.IsNullOrEmpty(row[2]))
				if(int.TryParse(row[2], out rowType))
					type = (MedsItemType)rowType;
			string text = row[3];

			if(id > 0 || substId > 0) {
				return new MedsListItem(id,text,type,substId);
			}
			return null;
		}
		
		private void CacheUniList()
		{
			try {
				using(FileStream fs = new FileStream(_tradenamesCache + ".tmp",FileMode.Create))
				using(StreamWriter sw = new StreamWriter(fs,Encoding.GetEncoding("windows-1250"))) {
					sw.WriteLine(_lastUpdate.ToString("yyyy-MM-dd HH:mm:ss"));
					sw.WriteLine(CACHE_FORMAT.ToString());
					foreach (MedsListItem item in uniList) {
						sw.WriteLine("{0}#{1}#{2}#{3}",item.Id,item.SubstId,(int)item.Type,item.Text);
					}
				}
				File.Delete(_tradenamesCache);
				File.Move(_tradenamesCache + ".tmp", _tradenamesCache);
			}
			catch(Exception ex) {
				Logger.LogError(ex,"Exception in CachedFirebirdMedsManager.CacheSubstsList()");
			}
		}

		/// <summary>
		/// Writes substs with fifth column "1" and mSubsts with "0", which loadSubstList reads to
		/// split them back apart.
		/// </summary>
		private void CacheSubstsList()
		{
			try {
				using(FileStream fs = new FileStream(_substsCache + ".tmp",FileMode.Create))
				using(StreamWriter sw = new StreamWriter(fs,Encoding.GetEncoding("windows-1250"))) {
					sw.WriteLine(_lastUpdate.ToString("yyyy-MM-dd HH:mm:ss"));
					sw.WriteLine(CACHE_FORMAT.ToString());
					foreach (MedsListItem item in substs) {
						sw.WriteLine("{0}#{1}#{2}#{3}#{4}",item.Id,item.SubstId,(int)item.Type,item.Text, "1"  );
					}
					foreach (MedsListItem item in mSubsts) {
						sw.WriteLine("{0}#{1}#{2}#{3}#{4}",item.Id,item.SubstId,(int)item.Type,item.Text, "0");
					}
				}
				File.Delete(_substsCache);
				File.Move(_substsCache + ".tmp", _substsCache);
			}
			catch(Exception ex) {
				Logger.LogError(ex,"Exception in CachedFirebirdMedsManager.CacheSubstsList()");
			}
		}
	}
}
