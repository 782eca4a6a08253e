/*
 * A debug panel whose buttons each send socket command 40 with a "command" field naming the
 * action. OnRequestSuccess always applies exp and currency from the reply. Depending on flags set
 * by the button, it then syncs basic data with command 20004 or reloads through LoadScene. A skill
 * display level, kept in static fields so it lasts after the panel closes, cycles from 1 to 10 and
 * then off.
 */
using UnityEngine;

public class CheatController : UIMaskComponent {

  private const string GUI_PATH = "GUI/CheatPanel";

  public const string COMMAND = "command";
  public const string COMMAND_ADD_EXP = "addExp";
  public const string COMMAND_ADD_COIN = "addCoin";
  public const string COMMAND_ADD_REPUTE = "addRepute";
  public const string COMMAND_ADD_MONEY = "addMoney";
  public const string COMMAND_ADD_SLOTSCORE = "addSlotScore";
  /// <summary>
  /// This has the same string as COMMAND_UNLOCK_STORY, so both unlock buttons send the same
  /// command.
  /// </summary>
  public const string COMMAND_UNLOCK_ELITE_STORY = "unlockStory";
  public const string COMMAND_ADD_PHYSICAL_POWER = "addPhysicalPower";
  public const string COMMAND_ADD_EXP_BOOK = "addExpBook";

  public const string COMMAND_UNLOCK_STORY = "unlockStory";
  public const string COMMAND_UPDATE_CABIN_LEVEL = "updateCabinLevel";
  public const string COMMAND_UPDATE_AREAN_RANK = "updateAreanRank";
  public const string COMMAND_SPEED_UP_12_HOURS = "speedUp12Hours";
  public const string COMMAND_MOCK_1_DAY = "mock1day";
  public const string SKILL_SHOW_LEVEL = "技能显示等级 ";
  public const string SKILL_SHOW_LEVEL_CLOSE = "技能特殊显示关闭 ";

  public static bool IS_SKILL_LIMIT_SHOW = false;
  public static int SKILL_LIMIT_SHOW_LEVEL;

  /// <summary>
  /// These flags are set by a button and read and cleared when any reply arrives. A single request
  /// in flight keeps them matched to the right reply.
  /// </summary>
  bool isUpdateCabin_ = false;
  bool isSpeedUp_ = false;

  bool isSyncData_ = false;

  public Transform skillTrans;

  private SocketNetCommand loadCommand_;

  public static void Create() {
    Instantiate(Resources.Load(GUI_PATH));
  }

  override public void Start() {
    base.Start();
    Init();
  }

  private void Init() {
    if (IS_SKILL_LIMIT_SHOW) {
      NGUIUtility.SetLabelText(SKILL_SHOW_LEVEL + SKILL_LIMIT_SHOW_LEVEL, skillTrans); 
    } else {
      NGUIUtility.SetLabelText(SKILL_SHOW_LEVEL_CLOSE, skillTrans); 
    }
  }

  void OnSkill() {
    // Counts up from 1 to 10 and shows each level. The press after 10 turns the display off and
    // resets the count to 0, so the next press starts again at 1.
    ++SKILL_LIMIT_SHOW_LEVEL;
    if (SKILL_LIMIT_SHOW_LEVEL > 10) {
      IS_SKILL_LIMIT_SHOW = false;
      SKILL_LIMIT_SHOW_LEVEL = 0;
      NGUIUtility.SetLabelText(SKILL_SHOW_LEVEL_CLOSE, skillTrans); 
    } else {
      IS_SKILL_LIMIT_SHOW = true;
      NGUIUtility.SetLabelText(SKILL_SHOW_LEVEL + SKILL_LIMIT_SHOW_LEVEL, skillTrans); 
    }
  }

  void OnClose() {
    End();
  }

  void OnAddExp() {
    this.Request(COMMAND_ADD_EXP);
  }

  void OnAddCoin() {
    this.Request(COMMAND_ADD_COIN);
  }

  void OnAddRepute() {
    this.Request(COMMAND_ADD_REPUTE);
  }

  void OnAddMoney() {
    this.Request(COMMAND_ADD_MONEY);
  }

  void OnAddPhysicalPower() {
    this.Request(COMMAND_ADD_PHYSICAL_POWER);
  }

  void OnAddExpBook() {
    this.Request(COMMAND_ADD_EXP_BOOK);
  }

  void OnUnlockStory() {
    this.Request(COMMAND_UNLOCK_STORY);
    isSyncData_ = true;
  }

  void OnUnlockEliteStory() {
    this.Request(COMMAND_UNLOCK_ELITE_STORY);
    isSyncData_ = true;
  }

  void OnAddSlotScore() {
    this.Request(COMMAND_ADD_SLOTSCORE);
  }

  void OnCabinLevelUp() {
    isUpdateCabin_ = true;
    this.Request(COMMAND_UPDATE_CABIN_LEVEL);
  }

  void OnUpdateAreanRank() {
    this.Request(COMMAND_UPDATE_AREAN_RANK);
  }

  void OnSpeedUpHours() {
    isSpeedUp_ = true;
    this.Request(COMMAND_SPEED_UP_12_HOURS);
  }

  void OnMockOneDay() {
    isSyncData_ = true;
    this.Request(COMMAND_MOCK_1_DAY);
  }

  private void Request(string command) {
    loadCommand_ = new SocketNetCommand(40, OnRequestSuccess);
    loadCommand_.AddField(COMMAND, command);
    // Because both unlock commands use the same string, this matches either button, and both get
    // these fixed story and chapter ids.
    if (COMMAND_UNLOCK_STORY.Equals(command)) {
      loadCommand_.AddField("storyId", 3301);
      loadCommand_.AddField("eliteChapterId", 3200);
    }
    SocketManager.GetInstance().Send(loadCommand_);
  }

  private void OnRequestSuccess(MiniJson.JsonValue jsonData) {
    // The reply is read for addExp and addMoney whatever command was sent.
    PlayerInfo.GetInstance().AddExp(jsonData.Get(COMMAND_ADD_EXP).GetInt());
    NetUtility.ProcessCurrency(jsonData, true);
    int addMoney = jsonData.Get(COMMAND_ADD_MONEY).GetInt();
    // A positive money amount triggers a full basic data sync.
    if (addMoney > 0) {
      SyncBasicData();
    }
    // The cabin level change and the speed-up both end by reloading through the load scene.
    if (isUpdateCabin_) {
      isUpdateCabin_ = false;
      Logout();
    }
    if (isSpeedUp_) {
      isSpeedUp_ = false;
      Logout();
    }
    if (isSyncData_) {
      isSyncData_ = false;
      SyncBasicData();
    }
  }

  void Logout() {
    // The new scene is set up with Init before it is passed to the scene manager.
    HTScene scne = new LoadScene();
    scne.Init();
    HTSceneManager.GetInstance().LoadScene(scne);
  }

  void SyncBasicData() {
    // Requests basic data with command 20004, and the reply is passed straight to
    // SignInInitManager.LoadBasicData.
    SocketNetCommand command = new SocketNetCommand(this, 20004, SyncBasicOver);
    SocketManager.GetInstance().Send(command);
  }

  void SyncBasicOver(MiniJson.JsonValue json) {
    SignInInitManager.GetInstance().LoadBasicData(json);
  }
}
