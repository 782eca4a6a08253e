/*
 * Singleton holding the artifact and level tables loaded by InitConfig and the player's owned
 * artifacts loaded by Load. Level rows are keyed by ArtifactUtility.GetHashId from id, level and
 * orb, and lookups fall back to the first row read when a key is missing. Unlock checks compare
 * owned artifacts and player state with the config. SetArtifactAttributeInfo turns each owned
 * artifact's reached rows into an attribute entry, and GetAddBattleInfo sums those entries into a
 * BattleInfo. InitConfig has to run before any method that reads the tables, and Clear empties
 * both tables and both caches.
 */
using System;
using MiniJson;
using System.Collections.Generic;

public class ArtifactManager 
{
	/// <summary>
	/// Created lazily by GetInstance, with no locking.
	/// </summary>
	static ArtifactManager instance_;
		
	const string CONFIG_FILE = "GameConfigArtifact";
	const string LEVEL_CONFIG_FILE = "GameConfigArtifactLevel";
	
	public const string REFRESH_EVENT = "ArtifactManager_Refresh_Event";
	
	private Dictionary<int, ArtifactConfig> artifact_ = new Dictionary<int, ArtifactConfig>();
	private Dictionary<int, ArtifactLevelConfig> artifactLevel_ = new Dictionary<int, ArtifactLevelConfig>();
	
	/// <summary>
	/// Owned artifacts by id; having an entry is what IsArtifactUnlock treats as unlocked.
	/// </summary>
	private Dictionary<int, ArtifactInfo> artifactInfoCache_ = new Dictionary<int, ArtifactInfo>();
	/// <summary>
	/// Rebuilt per owned artifact by SetArtifactAttributeInfo; entries for ids no longer owned are
	/// not removed there.
	/// </summary>
	private Dictionary<int, ArtifactAttributeInfo> attributeInfoCache_ = new Dictionary<int, ArtifactAttributeInfo>();
	
	/// <summary>
	/// First row of each config file, used as the fallback for missing keys.
	/// </summary>
	private ArtifactConfig defaultConfig;
	private ArtifactLevelConfig defaultLevelConfig;
	
	/// <summary>
	/// Used as a config id in IsUnLock and as a required level in isKnapsack.
	/// </summary>
	private const int ARTIFACT_LEVEL_FULL = 10;
	
	private const int ATTACK_KEY = 1;
	private const int ARMOR_KEY = 2;
	private const int HP_KEY = 3;
	private const int CRIT_KEY = 4;
	private const int TENACITY_KEY = 5;
	private const int DODGE_KEY = 6;
	private const int HIT_KEY = 7;
	
	public static ArtifactManager GetInstance()
	{
		if(instance_ == null) {
			instance_ = new ArtifactManager();
		}
		return instance_;
	}
	
	public void InitConfig()
	{	
		JsonValue configJson = HTUtility.LoadJsonConfig(CONFIG_FILE).Get("root");	
		for(int i = 0; i < configJson.GetLength(); i++) {
			ArtifactConfig config = new ArtifactConfig();
			config.Init(configJson.Get(i));
			// A repeated id overwrites the earlier row, while the default stays the first row
			// read.
			artifact_[config.GetId()] = config;
			if(defaultConfig == null) {
				defaultConfig = config;
			}
		}
		
		configJson = HTUtility.LoadJsonConfig(LEVEL_CONFIG_FILE).Get("root");	
		for(int i = 0; i < configJson.GetLength(); i++) {
			ArtifactLevelConfig config = new ArtifactLevelConfig();
			config.Init(configJson.Get(i));
			// Two rows with the same id, level and orb share a key, so the last one is kept.
			artifactLevel_[config.GetHashId()] = config;
			if(defaultLevelConfig == null) {
				defaultLevelConfig = config;
			}
		}
	}
	
	#region for load

	public void Load(JsonValue json)
	{
		// The previous owned set is dropped before reading the save's "artifacts" array.
		artifactInfoCache_.Clear();
		JsonValue artInfo = json.Get("artifacts");
		UnityEngine.Debug.Log("[ArtifactManager Load] : " + JsonUtility.ToString(artInfo));
		int number = artInfo.GetLength();
		for(int i = 0; i < number; i++) {
			ArtifactInfo info = new ArtifactInfo();
			info.Load(artInfo.Get(i));
			artifactInfoCache_[info.GetId()] = info;
		}
		
		// An empty save still yields artifact 1 at the begin level with no exp, so
		// GetFirstArtifactInfo finds an entry.
		if (artifactInfoCache_.Count == 0)
		{
			ArtifactInfo firstart = new ArtifactInfo();
			firstart.SetupData();
			artifactInfoCache_[firstart.GetId()] = firstart;
		}
		
		// Broadcast after the cache is complete so listeners read the new data.
		EventNotificationCenter.GetInstance().Broadcast(REFRESH_EVENT);
	}
	
	/// <summary>
	/// unlock
	/// </summary>
	/// <param name='a_id'>
	/// A_id.
	/// </param>
	public void ArtifactInfoUpdate(int a_id)
	{
		// Replaces any existing entry with a fresh level-1, zero-exp info, so the earlier level
		// and exp for this id are lost.
		ArtifactInfo info = new ArtifactInfo();
		info.Load(a_id);
		artifactInfoCache_[a_id] = info;
	}
	
	public void Clear()
	{
		artifact_.Clear();
		artifactLevel_.Clear();
		artifactInfoCache_.Clear();
		attributeInfoCache_.Clear();
		// Nulling the defaults lets the next InitConfig pick the first rows again.
		defaultConfig = null;
		defaultLevelConfig = null;
	}
	
	#endregion
	
	public ArtifactInfo GetFirstArtifactInfo()
	{
		// Throws KeyNotFoundException when id 1 is not owned, which after Load happens only if a
		// non-empty save lacks it.
		return artifactInfoCache_[1];
	}
	
	public ArtifactInfo GetArtifactInfo(ArtifactInfo info)
	{
		if(!artifactInfoCache_.ContainsKey(info.GetId())) {
			// Unowned ids return the argument itself, for example a placeholder from
			// GetAllArtifactInfo.
			return info;
		}
		return artifactInfoCache_[info.GetId()];
	}
	
	/// <summary>
	/// Determines whether the specified id artifact.
	/// </summary>
	/// <returns>
	/// ture / false.
	/// </returns>
	/// <param name='id'>
	/// The artifact id.
	/// </param>
	public bool IsArtifact(int id)
	{
		if(!artifact_.ContainsKey(id)) {
			return false;
		}
		return true;
	}
	
	public ArtifactConfig GetArtifactConfig(int id)
	{
		// Throws for an unknown id; IsArtifact can check first.
		return artifact_[id];
	}
	
	public ArtifactConfig GetPreArtifactConfig(int id)
	{
		// At either end of the id chain the same config is returned; the id itself must exist.
		if(!artifact_.ContainsKey(id-1)){
			return artifact_[id];
		}
		return artifact_[id-1];
	}

	public ArtifactConfig GetNextArtifactConfig(int id)
	{
		if(!artifact_.ContainsKey(id+1)){
			return artifact_[id];
		}
		return artifact_[id+1];
	}
	
	public ArtifactLevelConfig GetArtifactLevelConfig(ArtifactInfo artifactInfo, int ballId)
	{
		// Uses the artifact's current level. A missing row yields the first level row read, so its
		// thresholds belong to another key.
		int id = ArtifactUtility.GetHashId(artifactInfo.GetId(), artifactInfo.GetLevel(), ballId);
		if(!artifactLevel_.ContainsKey(id)) {
			return defaultLevelConfig;
		}
		return artifactLevel_[id];
	}
	
	public ArtifactLevelConfig GetFirstArtifactLevelConfig(int artId)
	{
		// Row for level 1, orb 1 of the given artifact.
		int id = ArtifactUtility.GetHashId(artId,1,1);
		if(!artifactLevel_.ContainsKey(id)){
			return defaultLevelConfig;
		}
		return artifactLevel_[id];
	}
	
	public ArtifactLevelConfig GetArtifactStepConfig(ArtifactInfo artifactInfo, int ballId)
	{
		// Same key and fallback as GetArtifactLevelConfig.
		int id = ArtifactUtility.GetHashId(artifactInfo.GetId(), artifactInfo.GetLevel(), ballId);
		if(!artifactLevel_.ContainsKey(id)) {
			return defaultLevelConfig;
		}
		return artifactLevel_[id];
	}
	
	/// <summary>
	/// Determines whether this instance is artifact unlock the specified id.
	/// </summary>
	/// <returns>true/false</returns>
	/// <param name='id'></param>
	public bool IsArtifactUnlock(int id)
	{
		if(!artifactInfoCache_.ContainsKey(id)){
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Every prerequisite must be owned and at its required level, and all seven of its orbs at its
	/// current level must reach the exp of the row for that level. After that come the ship level for
	/// id 10 and the player level, VIP, nobility and story checks.
	/// </summary>
	public bool IsUnLock(int id,int ballId)
	{
		ArtifactConfig config = GetArtifactConfig(id);
		
		// A null prerequisite list skips straight to the player checks.
		if(config.GetKnapsackAir() != null) {
		foreach(KnapsackArt ka in config.GetKnapsackAir()){
			if(!artifactInfoCache_.ContainsKey(ka.type)){
				return false;
			} else if(artifactInfoCache_[ka.type].GetLevel() < ka.level) {
				return false;
			} else {
				ArtifactInfo info = artifactInfoCache_[ka.type];
				// The threshold comes from the row for the passed ballId at the prerequisite's
				// current level, and all seven orbs are compared with that one value.
				ArtifactLevelConfig lconfig = GetArtifactLevelConfig(info,ballId);
				for(int i = 1; i < 8 ;i++){
					if(info.GetExpByBallId(i, info.GetLevel()) < lconfig.GetExp()) {
						return false;
					}
				}
			}
		}
		}
		
		// Config id 10 also needs the selected warship at the global max level.
		if(id == ARTIFACT_LEVEL_FULL) {
			WarShipInfo shipInfo = WarShipManager.GetInstance().GetSelectedShipInfo();
			if(shipInfo.GetLevel() < GlobalConfigManager.MaxWarshipLevel) {
				return false;
			}
		}
		
		if(PlayerInfo.GetInstance().GetLevel() < config.GetLevel()) {
			return false;
		}
		
		if(PlayerInfo.GetInstance().GetVipLevel() < config.GetVipLevel()) {
			return false;
		}
		
		if(PlayerInfo.GetInstance().GetNobilityLevel() < config.GetNeedNobility()) {
			return false;
		}
		
		if(PlayerInfo.GetInstance().GetStoryId() < config.GetStory()) {
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Runs only the prerequisite part of IsUnLock. Each prerequisite must be owned at its required
	/// level. The orb exp check runs only when the required level is 10: it reads exp at level 10
	/// and compares it with the row for the prerequisite's current level and ballId. A null list
	/// returns true.
	/// </summary>
	public bool isKnapsack(int id, int ballId)
	{
		ArtifactConfig config = GetArtifactConfig(id);
		
		if(config.GetKnapsackAir() != null) {
		foreach(KnapsackArt ka in config.GetKnapsackAir()){
			if(!artifactInfoCache_.ContainsKey(ka.type)){
				return false;
			} else if(artifactInfoCache_[ka.type].GetLevel() < ka.level) {
				return false;
			}
			if(ka.level == ARTIFACT_LEVEL_FULL) {
				ArtifactInfo info = artifactInfoCache_[ka.type];
				ArtifactLevelConfig lconfig = GetArtifactLevelConfig(info, ballId);
				for(int i = 1; i < 8 ;i++){
					if(info.GetExpByBallId(i, ka.level) < lconfig.GetExp()) {
						return false;
					}
				}
			}
		}
		}
		
		return true;
	}
	
	public string GetCurPropertyName(int curPro)
	{
		// Index 0 is a filler so curPro values 1 to 8 map to names; for example 3 gives the hp
		// key. Values outside 0 to 8 throw.
		string[] proName = {".","user_attr_attack","user_attr_armor",
		"user_attr_hp","user_attr_motion","user_attr_crit",
			"user_attr_tenacity","user_attr_dodge","user_attr_hit"};
		return LanguageManager.GetInstance().GetText(proName[curPro]);
	}
	
	#region for artifactAttiribute
		
	/// <summary>
	/// Sorts ascending by an order value. Ids up to 1 use the id itself and larger ids use 1 +
	/// their config order, so id 1 and an artifact with order 0 tie at 1. A larger id without a
	/// config throws.
	/// </summary>
	public class ArtifactInfoComparer : IComparer<ArtifactInfo>
	{
		private const int bigger = -1;
		private const int smaller = 1;
		
		#region IComparer[ArtifactInfo] implementation
		public int Compare (ArtifactInfo xInfo, ArtifactInfo yInfo)
		{
			int xOrder = xInfo.GetId();
			int yOrder = yInfo.GetId();
			
			if(xInfo.GetId() > 1) {
				ArtifactConfig xConfig = ArtifactManager.GetInstance().GetArtifactConfig(xInfo.GetId());
				xOrder = 1 + xConfig.GetOrder();
			}
			
			if(yInfo.GetId() > 1){
				ArtifactConfig yConfig = ArtifactManager.GetInstance().GetArtifactConfig(yInfo.GetId());
				yOrder = 1 + yConfig.GetOrder();
			}
			
			if(xOrder < yOrder) {
				return bigger;
			}else if(xOrder == yOrder){
				return 0;
			}else{
				return smaller;
			}
		}
		#endregion
	}
	
	public List<ArtifactInfo> GetAllArtifactInfo()
	{
		// Returns a new list on each call: the owned infos plus one uncached placeholder per
		// config id not owned, sorted by ArtifactInfoComparer.
		List<ArtifactInfo> list = new List<ArtifactInfo>(artifactInfoCache_.Values);
		foreach(ArtifactConfig config in artifact_.Values) {
			if(artifactInfoCache_.ContainsKey(config.GetId())) {
				continue;
			}
			ArtifactInfo info = new ArtifactInfo();
			info.Load(config.GetId());
			list.Add(info);
		}
		list.Sort(new ArtifactInfoComparer());
		return list;
	}
	
	public void SetArtifactAttributeInfo()
	{
		 // Builds a new attribute entry for each owned artifact and replaces the cached one. The
		 // level table is indexed directly here, without the default, so a missing row throws.
		 List<ArtifactInfo> lists = GetAllArtifactInfo();
		foreach(ArtifactInfo info in lists) {
			if(!artifactInfoCache_.ContainsKey(info.GetId())) {
				continue;
			}
			ArtifactAttributeInfo attri = new ArtifactAttributeInfo();
			// Above level 1, every row from level 1 up to the current level, for all seven orbs,
			// goes to attri.Load. The exception is a row at the current level whose orb exp is
			// below its threshold. Example: level 3 considers 21 rows and may skip some of the
			// last 7.
			if(info.GetLevel() > 1) {
				for(int curLevel = 1; curLevel < info.GetLevel() + 1; curLevel++) {
					for(int ballId = 1; ballId < 8; ballId++) {
						ArtifactLevelConfig lConfig = artifactLevel_[ArtifactUtility.GetHashId(
							info.GetId(),curLevel, ballId)];
						if(curLevel == info.GetLevel() && 
							info.GetExpByBallId(ballId, curLevel) < lConfig.GetExp()) {
							continue;
						}
						attri.Load(lConfig);
					}
				}
			}
			
			// At level 1, reached orbs are loaded and unreached ones only set the id; a level
			// below 1 leaves the entry empty.
			if(info.GetLevel() == 1) {
				for(int ballId = 1; ballId < 8;ballId++){
					ArtifactLevelConfig lConfig = artifactLevel_[ArtifactUtility.GetHashId(
						info.GetId(),info.GetLevel(),ballId)];
			 		if(info.GetExpByBallId(ballId, info.GetLevel()) < lConfig.GetExp()) {
						attri.SetId(info.GetId());
					} else {
						attri.Load(lConfig);
					}
				}
			}
			attributeInfoCache_[info.GetId()] = attri;
		}
	}
	
	public ArtifactAttributeInfo GetArtifactAttributeInfo(ArtifactInfo info)
	{
		// An artifact with no cached entry gets a fresh entry holding only its id, and that entry
		// is not stored.
		if(!attributeInfoCache_.ContainsKey(info.GetId())) {
			ArtifactAttributeInfo attri = new ArtifactAttributeInfo();
			attri.SetId(info.GetId());
			return attri;
		}
		return attributeInfoCache_[info.GetId()];
	}
	
	public BattleInfo GetAddBattleInfo()
	{
		BattleInfo info = new BattleInfo();
		
		// Rebuilds the cache first so the totals reflect current exp.
		SetArtifactAttributeInfo();
		
		foreach(ArtifactInfo artInfo in GetAllArtifactInfo()) {
			// Placeholders from GetAllArtifactInfo are skipped, so only owned artifacts add to the
			// totals.
			if(!artifactInfoCache_.ContainsKey(artInfo.GetId())) {
				continue;
			}
			ArtifactAttributeInfo attri = GetArtifactAttributeInfo(artInfo);
			if(attri != null) {
				info.attack_ += attri.GetAttack();
				info.armor_ += attri.GetArmor();
				info.motion_ += attri.GetMotion();
				info.hp_ += attri.GetHp();
				info.critical_ += attri.GetCritical();
				info.tenacity_ += attri.GetTenacity();
				info.dodge_ += attri.GetDodge();
				info.hit_ += attri.GetHit();
			}
		}
		return info;
	}

	#endregion
	
}
