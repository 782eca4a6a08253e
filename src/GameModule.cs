/*
 * Static lifecycle entry points for the game's managers. PreLoad reads config files and creates
 * the GameManager singleton. LoadA, LoadB, LoadC and LoadD initialise the managers' configs in
 * four batches. LoginedLoad runs the steps needed after login, and UnLoad clears the singletons
 * when leaving or changing the game.
 */
using UnityEngine;


public class GameModule
{
    /// <summary>
    /// Wraps the game module pre load.
    /// </summary>
    public static void PreLoad()
    {
		Debug.Log("[GameModule] PreLoad");

        // Config files are initialised before GameManager is created.
        ConfigFileManager.GetInstance().Init();
		
		// The returned instance is discarded; the call only forces GameManager's singleton to
		// exist.
		GameManager.GetInstance( );
    }

	public static void LoadA()
    {
		Debug.Log("[GameModule] Load");
		// GlobalConfigManager is loaded through a static method rather than an instance, ahead of
		// the other configs in this batch.
		GlobalConfigManager.Load();
    	LanguageManager.GetInstance().InitConfig();
    	CabinConfigManager.GetInstance().InitConfig();	
    	TranscriptManager.GetInstance().InitConfig();
    	EliteStoryManager.GetInstance().InitConfig();
		PayActiviyManager.GetInstance().InitConfig();
		SocietySkillManager.GetInstance().InitConfig();
        DivineManager.GetInstance().InitConfig();

        MetallManager.GetInstance().InitConfig();
    }

    public static void LoadB()
    {
		PlayerManager.GetInstance().InitConfig();
		ArenaManager.GetInstance().InitConfig();
		RobManager.GetInstance().InitConfig();
		SailorManager.GetInstance().InitConfig();
		SkillManager.GetInstance().InitConfig();
		SuitManager.GetInstance().InitConfig();
		TaskManager.GetInstance().InitConfig();
		// WarShipManager uses Init instead of InitConfig, and PetManager and MazeManager are
		// reached through an Instance property.
		WarShipManager.GetInstance().Init();
		PetManager.Instance.InitConfig();
		WidgetHelperManager.GetInstance().InitConfig();
		MazeManager.Instance.InitConfig();
		BudoManager.GetInstance().InitConfig();

        GVGManager.GetInstance().InitConfig();
        ArtifactManager.GetInstance().InitConfig();
        
    }

    public static void LoadC() 
	{
		NavigatorManager.GetInstance().InitConfig();
		GuideManager.GetInstance().InitConfig();
		NobilityManager.GetInstance().InitConfig();
		SailorTokenManager.GetInstance().InitConfig();
		HelpManager.GetInstance().InitConfig();
		HintManager.GetInstance().InitConfig();
		IconManager.GetInstance().InitConfig();
        FriendManager.GetInstance().InitConfig();

        SlotManager.GetInstance().InitConfig();
    }

    public static void LoadD()
    {
        KnapsackManager.GetInstance().InitConfig();
        // GUIHelpManager.GetInstance does not create an object; it returns the component
        // registered in Awake, so that component must already exist.
        GUIHelpManager.GetInstance().InitConfig();
        FishRankManager.GetInstance().InitConfig();
        ArmamentManager.GetInstance().InitConfig();
        CrystalManager.GetInstance().InitConfig();
        DailyTaskManager.GetInstance().InitConfig();
        SocietyManager.GetInstance().InitConfig();
        OccupyConfigManager.GetInstance().InitConfig();

        EndlessSeaManager.GetInstance().InitConfig();
    }

    public static void PreUnLoad()
    {
		Debug.Log("[GameModule] PreUnLoad");
    }

    /// <summary>
    /// Each manager empties its own state through Clear. GameManager.Clear instead drops the
    /// instance, so the next GetInstance starts with a zero clock and login not yet marked
    /// finished.
    /// </summary>
    public static void UnLoad()
    {
		Debug.Log("[GameModule] UnLoad");
        
        //Attension: we must clear these singleton while changing or exit game.
		
		PlayerInfo.Clear();
		
		CabinConfigManager.GetInstance().Clear();

		TranscriptManager.GetInstance().Clear();
		EliteStoryManager.GetInstance().Clear();
		PlayerManager.GetInstance().Clear();
		ArenaManager.GetInstance().Clear();
		RobManager.GetInstance().Clear();
		SailorManager.GetInstance().Clear();
		SkillManager.GetInstance().Clear();

        TaskManager.GetInstance().Clear();
		SuitManager.GetInstance().Clear();
     
        // After this line, any GameManager.GetInstance call builds a new, uninitialised
        // GameManager.
        GameManager.Clear();

        GuideManager.GetInstance().Clear();

		NavigatorManager.GetInstance().Clear();

		NobilityManager.GetInstance().Clear();
		
		SailorTokenManager.GetInstance().Clear();

        HelpManager.GetInstance().Clear();
		
		HintManager.GetInstance().Clear();

		IconManager.GetInstance().Clear();

        FriendManager.GetInstance().Clear();

        KnapsackManager.GetInstance().Clear();

        GUIHelpManager.GetInstance().Clear();

        FishRankManager.GetInstance().Clear();

        ArmamentManager.GetInstance().Clear();

        CrystalManager.GetInstance().Clear();

        DailyTaskManager.GetInstance().Clear();

        VelneViaLoginManager.GetInstance().Clear();

        SlotManager.GetInstance().Clear();

        ChatManager.GetInstance().Clear();
		
		SocietyManager.GetInstance().Clear();
        
        OccupyConfigManager.GetInstance().Clear();

        WarShipManager.GetInstance().Clear();
		PetManager.Instance.Clear();

        WidgetHelperManager.GetInstance().Clear();
		
		MazeManager.Instance.Clear();

		BudoManager.GetInstance().Clear();

        GVGManager.GetInstance().Clear();

        DivineManager.GetInstance().Clear();

        RecipeTaskManager.GetInstance().Clear();

        ArtifactManager.GetInstance().Clear();

        EndlessSeaManager.GetInstance().Clear();

        AdventureManager.GetInstance().Clear();
    }

    public static void LoginedLoad()
    {
		Debug.Log("[GameModule] LoginedLoad");   
        // Post-login initialisation for guide, friend, occupy and society managers, followed by
        // arena and rob data loads.
        GuideManager.GetInstance().LoginPostInit();
        FriendManager.GetInstance().LoginPostInit();
        OccupyConfigManager.GetInstance().LoginPostInit();
        SocietyManager.GetInstance().LoginPostInit();
        ArenaManager.GetInstance().Load();
        RobManager.GetInstance().Load();
    }
}
