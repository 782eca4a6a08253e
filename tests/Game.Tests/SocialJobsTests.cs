using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameRun;

// Friends, chat, guild and budo, played from the ship as a player would.
public class SocialJobsTests : IDisposable
{
	readonly GameRun run_ = new GameRun();

	public void Dispose()
	{
		run_.Dispose();
	}

	// The friend panel tapped open from the HUD (on its message tab), once its three tabs are
	// built; then the tab of that name tapped.
	static FriendTabController FriendTab(string tab)
	{
		Tap("FriendButton");
		FriendTabController panel = Panel<FriendTabController>("FriendTabPanel");
		StepUntil(() => panel.GetComponentsInChildren<FriendRequestController>(true).Length == 1, 5, "the panel's tabs");
		if (tab != null)
		{
			Tap(tab);
		}
		return panel;
	}

	// The player (with those profile fields) has the budo cabin (2015) in the first business slot,
	// in an area of version 210 (the first that opens it); on board, the cabin tapped and its page
	// button open the budo page, on its intro tab.
	internal static UITabsComponent ToBudo(GameRun run, string fields)
	{
		run.ReplyConfigs(Config("GameConfigCabinName", "[{\"id\":2015,\"type\":201,\"name\":\"Budo\",\"level\":1}]"),
			Config("GameConfigCabin", "[{\"type\":201,\"level\":1},{\"type\":201,\"level\":2}]"));
		run.Reply(20004, "{\"sc\":0,\"exist\":1,\"tc\":1400000000,\"gameProfile\":{\"gpId\":7001,\"name\":\"Captain Finn\",\"nobilityLevel\":1," + fields +
			"},\"cabins\":[{\"index\":0,\"state\":4},{\"index\":100,\"state\":4,\"cabinNameId\":2015,\"level\":1,\"profitsStatTime\":1400000000}],\"sailors\":[]}");
		run.Reply(300, "{\"sc\":0,\"areaList\":[{\"areaId\":1,\"areaName\":\"Harbour\",\"status\":1,\"host\":\"127.0.0.1\",\"port\":" + run.server_.Port + ",\"version\":210}]}");
		run.ToShip();
		Tap("Business0");
		Tap("ExtraButton");
		UITabsComponent budo = Panel<UITabsComponent>("BudoTabPanel");
		StepUntil(() => budo.GetComponentInChildren<BudoIntroController>() != null, 5, "the intro tab");
		return budo;
	}

	// The chat lines shown, oldest first (the rows are named downwards).
	static string[] ChatRows(ChatController chat)
	{
		return chat.chatContentTable.GetComponentsInChildren<ChatContentListItemController>().OrderByDescending(r => r.name)
			.Select(r => Text(r.nameTrans) + Text(r.contentTrans)).ToArray();
	}

	// F1: the friend tab lists the server's friends (sorted by level); the second row's stamina
	// button collects the stamina that friend sent (22008), then sends stamina (22007); the friend
	// is deleted, confirmed (22006).
	[Fact]
	public void FriendListCollectsSendsAndDeletes()
	{
		run_.Reply(22001, "{\"sc\":0,\"friends\":[" +
			"{\"id\":12,\"gpId\":\"8002\",\"name\":\"Rook\",\"level\":4,\"pp1\":0,\"pp2\":1}," +
			"{\"id\":11,\"gpId\":\"8001\",\"name\":\"Bess\",\"level\":7,\"arenaRank\":3,\"hp\":120,\"pp1\":0,\"pp2\":0}]}");
		run_.Reply(22008, "{\"sc\":0,\"addPp\":5}");
		run_.Reply(22007, "{\"sc\":0}");
		run_.Reply(22006, "{\"sc\":0}");
		run_.ToShip();
		FriendController list = FriendTab("FriendTab").GetComponentInChildren<FriendController>();
		StepUntil(() => list.GetComponentsInChildren<FriendListItemController>().Length == 2, 5, "the friend rows");
		FriendListItemController[] rows = list.GetComponentsInChildren<FriendListItemController>();
		Assert.Equal(new[] { "Bess", "Rook" }, rows.Select(r => Text(r.nameTrans)));
		Assert.Equal(new[] { "7", "3", "120" }, new[] { Text(rows[0].levelTrans), Text(rows[0].arenaTrans), Text(rows[0].hpTrans) });
		Assert.Equal("dialog_button_get_pp", Text(rows[1].getPpLabelTrans));

		int pp = PlayerInfo.GetInstance().GetPhysicalPower();
		Tap("PpButton#2");
		StepUntil(() => Text(rows[1].getPpLabelTrans) == "dialog_button_send_pp", 5, "the stamina collected");
		Assert.Equal(pp + 5, PlayerInfo.GetInstance().GetPhysicalPower());
		Assert.Contains("\"id\":12", run_.Requests(22008).Single());

		Tap("PpButton#2");
		StepUntil(() => run_.Requests(22007).Length == 1, 5, "the stamina sent");
		Assert.Contains("\"id\":12", run_.Requests(22007)[0]);

		Tap("DeleteButton#2");
		Tap("ConfirmButton");
		StepUntil(() => list.GetComponentsInChildren<FriendListItemController>().Length == 1, 5, "the row deleted");
		Assert.Contains("\"id\":12", run_.Requests(22006).Single());
		Assert.Equal("Bess", Text(list.GetComponentInChildren<FriendListItemController>().nameTrans));
		Assert.StartsWith("dialog_label_friends: 1/", Text(list.countLabelTrans));
		run_.AssertCleanLog();
	}

	// F2: the request tab shows the player's id; an id typed is asked as a friend (22003); the
	// requests received are listed, the second accepted (22004), the first rejected (22005).
	[Fact]
	public void FriendRequestsAddAcceptAndReject()
	{
		run_.Reply(22000, "{\"sc\":0,\"friends\":[{\"id\":21,\"gpId\":\"8003\",\"name\":\"Hawk\",\"level\":5},{\"id\":22,\"gpId\":\"8004\",\"name\":\"Gull\",\"level\":2}]}");
		run_.Reply(22003, "{\"sc\":0}");
		run_.Reply(22004, "{\"sc\":0}");
		run_.Reply(22005, "{\"sc\":0}");
		run_.ToShip();
		FriendRequestController requests = FriendTab("RequestTab").GetComponentInChildren<FriendRequestController>();
		Assert.Equal("7001", Text(requests.gpIdTrans));
		StepUntil(() => requests.uiGrid.GetComponentsInChildren<FriendRequestListItemController>().Length == 2, 5, "the requests");
		FriendRequestListItemController[] rows = requests.uiGrid.GetComponentsInChildren<FriendRequestListItemController>();
		Assert.Equal(new[] { "Hawk", "Gull" }, rows.Select(r => Text(r.nameTrans)));

		Type("gpIdUIInput", "8005");
		Tap("AddButton");
		StepUntil(() => requests.gpIdUIInput.label.text == "dialog_friend_add_input_notify", 5, "the request sent");
		Assert.Contains("\"fGpId\":\"8005\"", run_.Requests(22003).Single());

		Tap("AcceptButton#2");
		StepUntil(() => requests.uiGrid.GetComponentsInChildren<FriendRequestListItemController>().Length == 1, 5, "the request accepted");
		Tap("RejectButton");
		StepUntil(() => requests.uiGrid.GetComponentsInChildren<FriendRequestListItemController>().Length == 0, 5, "the request rejected");
		Assert.Contains("\"id\":22", run_.Requests(22004).Single());
		Assert.Contains("\"id\":21", run_.Requests(22005).Single());
		run_.AssertCleanLog();
	}

	// F3: the message tab lists the friend mail (22100), newest first; the second is answered (22101),
	// then deleted, confirmed: it goes from the list and the server (22102).
	[Fact]
	public void FriendMailReadReplyAndDelete()
	{
		run_.Reply(22100, "{\"sc\":0,\"msgList\":[{\"id\":31,\"fromName\":\"Hawk\",\"fromGpId\":\"8003\",\"time\":1400000000,\"msg\":\"Fair winds\",\"type\":4}," +
			"{\"id\":32,\"fromName\":\"Gull\",\"fromGpId\":\"8004\",\"time\":1400000100,\"msg\":\"Land ho\",\"type\":4}]}");
		run_.Reply(22101, "{\"sc\":0}");
		run_.Reply(22102, "{\"sc\":0}");
		run_.ToShip();
		FriendMsgController mail = FriendTab(null).GetComponentInChildren<FriendMsgController>();
		StepUntil(() => mail.uiGrid.GetComponentsInChildren<FriendMsgListItemController>().Length == 2, 5, "the mail");
		Assert.Equal(new[] { "Gull:Land ho", "Hawk:Fair winds" },
			mail.uiGrid.GetComponentsInChildren<FriendMsgListItemController>().Select(r => Text(r.nameTrans) + ":" + Text(r.contentTrans)));

		Tap("ReplyButton#2");
		FriendSendMsgController send = Panel<FriendSendMsgController>("FriendSendMsgPanel");
		Assert.Equal("dialog_label_receiver: Hawk", Text(send.titleTrans));
		Type("contentUIInput", "Ahoy");
		Tap("SendButton");
		StepUntil(() => send == null, 5, "the reply sent");
		Assert.Contains("\"toGpId\":\"8003\",\"toName\":\"Hawk\",\"content\":\"Ahoy\"", run_.Requests(22101).Single());

		Tap("DeleteButton#2");
		Tap("ConfirmButton");
		StepUntil(() => mail.uiGrid.GetComponentsInChildren<FriendMsgListItemController>().Length == 1, 5, "the mail deleted");
		Assert.Contains("\"id\":31", run_.Requests(22102).Single());
		Assert.Equal("Gull", Text(mail.uiGrid.GetComponentInChildren<FriendMsgListItemController>().nameTrans));
		run_.AssertCleanLog();
	}

	// F5: the drift bottle on the ship sparkles while friends' help waits; tapped, it shows the
	// tributes (22906), and the one a friend helped (the second) is tapped and collected (22908): its
	// reward is the player's, the bottle goes still.
	[Fact]
	public void DriftBottleTributeIsCollected()
	{
		run_.Reply(22906, "{\"sc\":0,\"availHelpTaCount\":2,\"data\":[{\"id\":41,\"type\":1,\"num\":1,\"state\":0},{\"id\":42,\"type\":1,\"num\":2,\"state\":1}]}");
		run_.Reply(22908, "{\"sc\":0,\"addMoney\":30}");
		run_.ToShip();
		ShipDriftBottleEvent bottle = Find<ShipDriftBottleEvent>("DriftBottle");
		StepFor(0.2);
		Assert.True(bottle.particle.activeSelf);
		Assert.False(bottle.anim.isStop);

		Tap("DriftBottle");
		MySocialTabController social = Panel<MySocialTabController>("MySocialTabPanel");
		FriendTributeController tribute = social.GetComponentInChildren<FriendTributeController>();
		StepUntil(() => tribute.GetComponentsInChildren<FriendTributeItem>().Length == 2, 5, "the tributes");
		// The panel activates its tab again a frame later: the list loads twice.
		StepFor(0.5);
		FriendTributeItem[] items = tribute.GetComponentsInChildren<FriendTributeItem>();
		Assert.Equal(new[] { false, true }, items.Select(i => i.imageBtn.isEnabled));

		int money = PlayerInfo.GetInstance().GetMoney();
		Tap("FriendTributeItem(Clone)#2");
		StepUntil(() => !items[1].imageBtn.isEnabled, 5, "the tribute collected");
		Assert.Contains("\"productId\":42", run_.Requests(22908).Single());
		Assert.Equal(money + 30, PlayerInfo.GetInstance().GetMoney());
		StepFor(0.2);
		Assert.False(bottle.particle.activeSelf);
		Assert.True(bottle.anim.isStop);
		run_.AssertCleanLog();
	}

	// F5: the drift bottle's log (22904) holds two steals by Morgan, hours apart: each is a row of its own.
	[Fact]
	public void StealsHoursApartAreRowsOfTheirOwn()
	{
		run_.Reply(22904, "{\"sc\":0,\"logs\":[{\"type\":3,\"fName\":\"Morgan\",\"fGpId\":\"8009\",\"costCoin\":20,\"createAt\":1399990000},"
			+ "{\"type\":3,\"fName\":\"Morgan\",\"fGpId\":\"8009\",\"costCoin\":30,\"createAt\":1399980000}]}");
		run_.ToShip();
		Tap("DriftBottle");
		MySocialTabController social = Panel<MySocialTabController>("MySocialTabPanel");
		Tap("LogTab");
		StepUntil(() => Program.Find("FriendSocialLogItem(Clone)") != null, 5, "the log");
		StepFor(0.2);
		Assert.Equal(2, social.GetComponentsInChildren<FriendSocialLogItem>().Length);
		run_.AssertCleanLog();
	}

	// On board, the drift bottle's log (22904) reads that Morgan (8009) likes the ship (the text's key, as no
	// language table is synced): his ship is visited from it.
	void VisitMorganFromTheLog()
	{
		run_.Reply(22904, "{\"sc\":0,\"logs\":[{\"type\":4,\"fName\":\"Morgan\",\"fGpId\":\"8009\",\"createAt\":1399990000}]}");
		run_.ToShip();
		Tap("DriftBottle");
		Tap("LogTab");
		StepUntil(() => Program.Find("FriendSocialLogItem(Clone)") != null, 5, "the log");
		StepFor(0.2);
		Assert.Contains("LogHtml/Label = friend_social_log_like", Program.Read("FriendSocialLogItem(Clone)"));
		Tap("VisitButton");
		StepUntil(() => Application.loadedLevelName == "FriendPeep" && Find<FriendPlayerInfoController>("FriendPlayerInfo") != null, 10, "Morgan's ship");
	}

	// F5 and P6 (a friend's): on a friend's ship (visited from the bottle's log: 22904, 22001, 22900),
	// the bottle shows the friend's tributes (22906 for the friend); the second, not yet helped, is
	// helped for its coins (22907); the store tab shows the friend's store (22500), whose good is
	// bought (22501 for the friend); the close leaves the panel.
	[Fact]
	public void FriendsDriftBottleIsHelpedAndItsStoreBoughtFrom()
	{
		run_.Reply(22001, "{\"sc\":0,\"friends\":[{\"id\":11,\"gpId\":\"8009\",\"name\":\"Morgan\",\"level\":7}]}");
		run_.Reply(22900, "{\"sc\":0,\"gpId\":\"8009\",\"name\":\"Morgan\",\"nobilityLevel\":1,\"cabins\":[{\"index\":0,\"state\":4}],\"sailors\":[]}");
		run_.Reply(22906, "{\"sc\":0,\"availHelpTaCount\":1,\"data\":[{\"id\":51,\"type\":1,\"num\":2,\"state\":1}," +
			"{\"id\":52,\"type\":1,\"num\":1,\"currency\":20,\"currencyType\":1,\"state\":0}]}");
		run_.Reply(22907, "{\"sc\":0,\"costCoin\":20}");
		run_.Reply(22500, "{\"sc\":0,\"refreshTime\":3600,\"data\":[{\"id\":9,\"type\":1,\"num\":2,\"currency\":300,\"currencyType\":1,\"isBuy\":0}]}");
		run_.Reply(22501, "{\"sc\":0,\"costCoin\":300}");
		VisitMorganFromTheLog();

		Tap("DriftBottle");
		FriendSocialTabController social = Panel<FriendSocialTabController>("FriendSocialTabPanel");
		FriendTributeController tribute = social.GetComponentsInChildren<FriendTributeController>(true).Single();
		StepUntil(() => tribute.GetComponentsInChildren<FriendTributeItem>().Length == 2, 5, "the friend's tributes");
		StepFor(0.5);
		Assert.Contains("\"fGpId\":\"8009\"", run_.Requests(22906).Last());
		FriendTributeItem[] items = tribute.GetComponentsInChildren<FriendTributeItem>();
		Assert.Equal(new[] { false, true }, items.Select(i => i.imageBtn.isEnabled));

		int coin = PlayerInfo.GetInstance().GetCoin();
		Tap("FriendTributeItem(Clone)#2");
		StepUntil(() => !items[1].imageBtn.isEnabled, 5, "the tribute helped");
		Assert.Contains("\"fGpId\":\"8009\",\"productId\":52", run_.Requests(22907).Single());
		Assert.Equal(coin - 20, PlayerInfo.GetInstance().GetCoin());
		Assert.False(tribute.IsHelpTaAvailable());

		Tap("StoreTab");
		StoreController store = social.GetComponentsInChildren<StoreController>(true).Single();
		StepUntil(() => store.uiStoreTable.GetComponentsInChildren<StoreListItemController>().Length == 1, 5, "the friend's store");
		Assert.Contains("\"fGpId\":\"8009\"", run_.Requests(22500).Single());
		Tap("StoreListItem(Clone)/BuyButton");
		StepUntil(() => run_.Requests(22501).Length == 1, 5, "the good bought");
		Assert.Contains("\"fGpId\":\"8009\"", run_.Requests(22501)[0]);
		StepUntil(() => PlayerInfo.GetInstance().GetCoin() == coin - 320, 5, "the price paid");

		Tap("FriendSocialTabPanel(Clone)/CloseButton");
		StepUntil(() => social == null, 5, "the panel left");
		run_.AssertCleanLog();
	}

	// F6: with social open (304), the HUD's share button shoots the screen into the share panel with
	// the cabin text; FB share signs in first, then posts the shot, which, cancelled, shows the fail tip.
	// A second shot goes through OK: the phone's SDK signs in first, then gets the shot, which, cancelled,
	// shows the fail tip. A third shot is closed unshared.
	[Fact]
	public void AScreenshotSharedThroughFacebookOrOKFailsCancelled()
	{
		run_.Reply(304, "{\"sc\":0,\"openSocial\":1}");
		run_.ToShip();
		Tap("SocialButton");
		SocialShareController share = Panel<SocialShareController>("SocialSharePanel");
		Assert.Equal(new[] { Screen.width, Screen.height }, new[] { share.shareTex_.mainTexture.width, share.shareTex_.mainTexture.height });
		Assert.Equal("dialog_default_share_in_cabin", share.input_.text);
		Assert.True(share.fShareTrans.gameObject.activeSelf && share.vkShareTrans.gameObject.activeSelf);

		// Not signed in to FB: the tap signs in, the panel stays and nothing is posted.
		Tap("FBButton");
		StepUntil(() => FB.IsLoggedIn, 5, "the FB sign-in");
		StepFor(0.2);
		Assert.True(share != null);
		Assert.DoesNotContain(run_.LogLines(), l => l.StartsWith("text is "));

		int[] purse = { PlayerInfo.GetInstance().GetCoin(), PlayerInfo.GetInstance().GetMoney() };
		Tap("FBButton");
		WeakTipController tip = Panel<WeakTipController>("WeakTipPanel");
		Assert.Equal("dialog_social_sharing_fail_notify", Text(tip.descTrans));
		Assert.Contains("text is dialog_default_share_in_cabin", run_.LogLines());
		Assert.Contains("[SocialManager] {\"cancelled\":true}", run_.LogLines());
		StepFor(0.2);
		Assert.True(share == null);
		Assert.Equal(purse, new[] { PlayerInfo.GetInstance().GetCoin(), PlayerInfo.GetInstance().GetMoney() });

		// The share button takes taps again 2 seconds after the last.
		StepFor(2);
		Tap("SocialButton");
		share = Panel<SocialShareController>("SocialSharePanel");
		Tap("OKButton");
		StepUntil(() => MobileSDK.IsLogined(), 5, "the OK sign-in");
		StepFor(0.2);
		Assert.True(share != null);
		Tap("OKButton");
		StepUntil(() => share == null, 5, "the shot shared through OK");
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "share.png")));
		tip = Panel<WeakTipController>("WeakTipPanel");
		Assert.Equal("dialog_social_sharing_fail_notify", Text(tip.descTrans));

		StepFor(2);
		Tap("SocialButton");
		share = Panel<SocialShareController>("SocialSharePanel");
		Tap("SocialSharePanel(Clone)/CloseButton");
		StepUntil(() => share == null, 5, "the share closed");
		Assert.Single(run_.LogLines(), l => l.StartsWith("text is "));
		run_.AssertCleanLog();
	}

	// CH1: the chat panel pulls the chat (23200): the world tab shows every channel, the system
	// tab only its own, without an input; the guild tab stays shut without a guild; a line with a
	// backslash is refused, a line typed on the world tab is shown and sent (23201); the second
	// speaker tapped is talked to in private.
	[Fact]
	public void ChatShowsChannelsAndSends()
	{
		run_.Reply(23200, "{\"sc\":0,\"chat\":[{\"id\":\"c1\",\"fromGpId\":\"8001\",\"fromName\":\"Bess\",\"fromLevel\":7,\"content\":\"Ahoy all\",\"type\":1,\"time\":1400000000}," +
			"{\"id\":\"c2\",\"content\":\"Storm ahead\",\"type\":3,\"time\":1400000001}," +
			"{\"id\":\"c3\",\"fromGpId\":\"8003\",\"fromName\":\"Hawk\",\"fromLevel\":5,\"content\":\"Land ho\",\"type\":1,\"time\":1400000002}]}");
		run_.Reply(23201, "{\"sc\":0}");
		run_.ToShip();
		Tap("ChatButton");
		ChatController chat = Panel<ChatController>("ChatPanel");
		StepUntil(() => ChatRows(chat).Length == 3, 5, "the chat pulled");
		Assert.Equal(new[] { "Bess:Ahoy all", "Storm ahead", "Hawk:Land ho" }, ChatRows(chat));

		Tap("SystemTab");
		Assert.Equal(new[] { "Storm ahead" }, ChatRows(chat));
		Assert.False(chat.chatObject.activeSelf);
		Tap("UnionTab");
		Assert.Equal(new[] { "Storm ahead" }, ChatRows(chat));

		Tap("WorldTab");
		Assert.True(chat.chatObject.activeSelf);
		StepUntil(() => Find<WeakTipController>("WeakTipPanel(Clone)") == null, 5, "the guild tab's tip gone");
		Type("chatUIInput", "Fair\\winds");
		Tap("SendButton");
		Assert.Equal("dialog_illegal_character", Text(Panel<WeakTipController>("WeakTipPanel").descTrans));
		Assert.Equal(3, ChatRows(chat).Length);
		Type("chatUIInput", "Fair winds");
		Tap("SendButton");
		Assert.Equal("Captain Finn:Fair winds", ChatRows(chat).Last());
		StepUntil(() => run_.Requests(23201).Length == 1, 5, "the line sent");
		Assert.Contains("\"fromName\":\"Captain Finn\"", run_.Requests(23201)[0]);
		Assert.Contains("\"content\":\"Fair winds\"", run_.Requests(23201)[0]);

		Assert.Equal(new[] { "Bess", "Hawk" }, chat.chatterGrid.GetComponentsInChildren<ChatterListItemController>().Select(r => Text(r.nameTrans)));
		Tap("ChatterListItem(Clone)#2");
		Tap("PrivateChatButton");
		Assert.Contains("Hawk", Text(chat.nameTrans));
		Type("chatUIInput", "Hi");
		Tap("SendButton");
		StepUntil(() => run_.Requests(23201).Length == 2, 5, "the private line sent");
		Assert.Contains("\"toGpId\":\"8003\"", run_.Requests(23201)[1]);
		run_.AssertCleanLog();
	}

	// CH1 (the story map's widget): on the story map, the chat widget opens the chat (23200); its
	// close leaves it for the map.
	[Fact]
	public void StoryMapChatWidgetOpensTheChat()
	{
		run_.Reply(23200, "{\"sc\":0,\"chat\":[{\"id\":\"c1\",\"fromGpId\":\"8001\",\"fromName\":\"Bess\",\"fromLevel\":7,\"content\":\"Ahoy all\",\"type\":1,\"time\":1400000000}]}");
		run_.ToShip();
		Tap("StoryButton");
		Tap("ChatWidgetButton");
		ChatController chat = Panel<ChatController>("ChatPanel");
		StepUntil(() => ChatRows(chat).Length == 1, 5, "the chat pulled");
		Assert.Equal("Bess:Ahoy all", ChatRows(chat)[0]);

		Tap("ChatPanel(Clone)/CloseButton");
		StepUntil(() => chat == null, 5, "the chat closed");
		Assert.NotNull(Find<MapController>("MapController(Clone)"));
		run_.AssertCleanLog();
	}

	// G1: without a guild (23303 answers none) the guild panel's rank tab shows the rank list
	// (23301): each guild's rank, name, leader and members; one is viewed (23303 with its id); a
	// name searched (23302) lists the guilds found, and one is applied to (23304).
	[Fact]
	public void GuildRankListViewSearchAndApply()
	{
		run_.Reply(23303, "[{\"sc\":0},{\"sc\":0,\"id\":\"s2\",\"name\":\"Gulls\",\"fame\":900,\"rank\":2,\"count\":12,\"maxCount\":30,\"des\":\"We fly\"}]");
		string krakens = "{\"id\":\"s1\",\"name\":\"Krakens\",\"rank\":1,\"fame\":1200,\"societyLordName\":\"Morgan\",\"memberNum\":20,\"maxMemberNum\":30}";
		run_.Reply(23301, "{\"sc\":0,\"tc\":1400000000,\"societys\":[" + krakens + "," +
			"{\"id\":\"s2\",\"name\":\"Gulls\",\"rank\":2,\"fame\":900,\"societyLordName\":\"Anne\",\"memberNum\":12,\"maxMemberNum\":30}]}");
		run_.Reply(23302, "{\"sc\":0,\"societys\":[" + krakens + "]}");
		run_.Reply(23304, "{\"sc\":0}");
		run_.ToShip();
		Tap("SocietyButton");
		SocietyController society = Panel<SocietyController>("UISociety");
		// The answer (no guild) puts the panel on its create page first.
		StepUntil(() => run_.Requests(23303).Length == 1, 5, "my guild asked");
		StepFor(0.5);
		Tap("RankTab");
		SocietyRankController ranks = society.GetComponentInChildren<SocietyRankController>();
		StepUntil(() => ranks.GetComponentsInChildren<SocietyRankItem>().Length == 2, 5, "the rank list");
		SocietyRankItem[] rows = ranks.GetComponentsInChildren<SocietyRankItem>();
		Assert.Equal(new[] { "1 Krakens Morgan 20/30", "2 Gulls Anne 12/30" },
			rows.Select(r => r.labSocietyRank.text + " " + r.labSocietyName.text + " " + r.labSocietyOwnerName.text + " " + r.labSocietyCounter.text));

		Tap("2/btnSocietyView");
		SocietyInfoViewer viewer = Panel<SocietyInfoViewer>("UISocietyInfoPanel");
		Assert.Contains("\"societyId\":\"s2\"", run_.Requests(23303)[1]);
		Assert.Equal(new[] { "Gulls", "900", "We fly" }, new[] { viewer.societyName.text, viewer.labFame.text, viewer.labDesc.text });
		Tap("UISocietyInfoPanel(Clone)/btnClose");
		StepUntil(() => viewer == null, 5, "the guild's info closed");

		Tap("SearchTab");
		Type("labInput", "Kra");
		Tap("SearchButton");
		SocietySearchController search = society.societySearchPanel.GetComponent<SocietySearchController>();
		StepUntil(() => search.GetComponentsInChildren<SocietyRankItem>().Length == 2, 5, "the guilds found");
		Assert.Contains("\"name\":\"Kra\"", run_.Requests(23302).Single());
		Assert.Equal("Krakens", search.GetComponentsInChildren<SocietyRankItem>().Single(r => r.name == "1").labSocietyName.text);
		Tap("1/btnSocietyRequest");
		StepUntil(() => run_.Requests(23304).Length == 1, 5, "the application");
		Assert.Contains("\"societyId\":\"s1\"", run_.Requests(23304)[0]);
		run_.AssertCleanLog();
	}

	// G2: without a guild the panel opens on its create page, with the free badges of the badge
	// config; a name, a description and a badge given, "create" asks 23300 and the panel turns to
	// the player's own guild.
	[Fact]
	public void GuildIsCreated()
	{
		run_.ReplyConfigs(Config("GameConfigSocietyBadge", "[{\"id\":3},{\"id\":5,\"currencyType\":2,\"currency\":100}]"));
		run_.Reply(23303, "{\"sc\":0}");
		run_.Reply(23300, "{\"sc\":0,\"id\":\"s9\",\"name\":\"Otters\",\"societyDuty\":0,\"count\":1,\"maxCount\":20}");
		run_.ToShip();
		Tap("SocietyButton");
		SocietyController society = Panel<SocietyController>("UISociety");
		StepUntil(() => run_.Requests(23303).Length == 1, 5, "my guild asked");
		StepFor(0.5);
		SocietyCreatorController create = society.societyCreatePanel.GetComponent<SocietyCreatorController>();
		Assert.True(create.gameObject.activeInHierarchy);
		Transform badges = create.logoPrefab.transform.parent;
		Assert.Equal(new[] { "3" }, badges.Cast<Transform>().Where(b => b != create.logoPrefab.transform).Select(b => b.name));

		Type("inputName", "Otters");
		Type("inputDesc", "We swim");
		Tap("Logos/3");
		Tap("btnCreate");
		StepUntil(() => society.societyManagerPanel.activeSelf, 5, "my guild shown");
		Assert.Contains("\"name\":\"Otters\",\"logo\":3", run_.Requests(23300).Single());
		Assert.Contains("\"des\":\"We swim\"", run_.Requests(23300)[0]);
		Assert.False(create.gameObject.activeSelf);
		Assert.True(SocietyManager.GetInstance().IsJoinSociety());
		Assert.Equal("Otters", SocietyManager.GetInstance().GetSocietyInfo().GetSocietyName());
		run_.AssertCleanLog();
	}

	// G3: in a guild, the panel opens on the player's guild (23303): its name, fame and the
	// members, leader first; the vice leader kicks a member from the member's popup, confirmed
	// (23310); then quits, confirmed (23309), and the panel turns to the create page.
	[Fact]
	public void MyGuildShowsMembersKicksAndIsLeft()
	{
		run_.Reply(23303, "{\"sc\":0,\"id\":\"s1\",\"name\":\"Krakens\",\"fame\":1200,\"rank\":1,\"count\":3,\"maxCount\":30,\"societyDuty\":1,\"members\":[" +
			"{\"gpId\":\"7001\",\"name\":\"Captain Finn\",\"type\":1,\"level\":1,\"fame\":10},{\"gpId\":\"8009\",\"name\":\"Morgan\",\"type\":0,\"level\":30,\"fame\":900}," +
			"{\"gpId\":\"8002\",\"name\":\"Rook\",\"type\":2,\"level\":4,\"fame\":40}]}");
		run_.Reply(23310, "{\"sc\":0}");
		run_.Reply(23309, "{\"sc\":0}");
		run_.ToShip();
		Tap("SocietyButton");
		SocietyController society = Panel<SocietyController>("UISociety");
		SocietyManagerController mine = society.societyManagerPanel.GetComponent<SocietyManagerController>();
		StepUntil(() => society.societyManagerPanel.activeSelf && mine.societyName.text == "Krakens", 5, "my guild");
		Assert.Equal("1200", mine.labFame.text);
		SocietyMemberItem[] members = mine.memberPage.GetComponentsInChildren<SocietyMemberItem>().Where(m => m != mine.societyMemberItem).ToArray();
		Assert.Equal(new[] { "8009", "7001", "8002" }, members.Select(m => m.GetGpID()));
		Assert.Equal(new[] { "30", "1", "4" }, members.Select(m => m.labLv.text));
		Assert.False(society.societyCreatePanel.activeSelf);

		Tap("Grid/2");
		Tap("2/PopupDialog/btnKick");
		Tap("ConfirmButton");
		StepUntil(() => run_.Requests(23310).Length == 1, 5, "the kick");
		Assert.Contains("\"sGpId\":\"8002\"", run_.Requests(23310)[0]);

		Tap("btnQuit");
		Tap("ConfirmButton");
		StepUntil(() => society.societyCreatePanel.activeSelf, 5, "the guild left");
		Assert.Contains("\"societyId\":\"s1\"", run_.Requests(23309).Single());
		Assert.False(SocietyManager.GetInstance().IsJoinSociety());
		Assert.False(society.societyManagerPanel.activeSelf);
		run_.AssertCleanLog();
	}

	// BU1: the budo cabin's page opens on the tournament intro (24002): last champion, guild and
	// sign-ups; signing up, confirmed, asks 24000: the coins go, the count grows and the sign-up
	// button gives way to the attributes one.
	[Fact]
	public void BudoIntroShowsChampionAndSignsUp()
	{
		run_.Reply(24002, "{\"sc\":0,\"session\":3,\"signUp\":false,\"signUpCount\":11,\"begin\":false," +
			"\"champion\":{\"level\":30,\"name\":\"Morgan\",\"nobility\":1,\"16StrongerCount\":4,\"societyName\":\"Krakens\",\"gpId\":\"8009\"}}");
		run_.Reply(24000, "{\"sc\":0,\"signUpCount\":12,\"costCoin\":200}");
		BudoIntroController intro = ToBudo(run_, "\"coin\":1000,\"coinCapacity\":5000").GetComponentInChildren<BudoIntroController>();
		StepUntil(() => intro.applyNum.text == "11", 5, "the tournament info");
		Assert.Equal(new[] { "Morgan", "30", "Krakens", "4" }, new[] { intro.nameLabel.text, intro.levelLabel.text, intro.societyNameLabel.text, intro.enterTimeLabel.text });
		Assert.True(intro.applyBtnObj.activeSelf);
		Assert.False(intro.getAttrBtnObj.activeSelf);

		int coin = PlayerInfo.GetInstance().GetCoin();
		Tap("applyBtnObj");
		Tap("ConfirmButton");
		StepUntil(() => intro.applyNum.text == "12", 5, "the sign-up");
		Assert.Contains("\"gpId\":\"7001\"", run_.Requests(24000).Single());
		Assert.Equal(coin - 200, PlayerInfo.GetInstance().GetCoin());
		Assert.False(intro.applyBtnObj.activeSelf);
		Assert.True(intro.getAttrBtnObj.activeSelf);
		run_.AssertCleanLog();
	}

	// BU1 (the champion): not yet liked (22900: availPraisedCount 0), the last champion viewed is
	// liked first (22903), then his ship is visited (22900 again), its profile liked; "return" sails
	// home to the budo page.
	[Fact]
	public void BudoChampionIsLikedAndVisited()
	{
		run_.Reply(24002, "{\"sc\":0,\"session\":3,\"signUpCount\":11,\"champion\":{\"level\":30,\"name\":\"Morgan\",\"nobility\":1,\"gpId\":\"8009\"}}");
		string morgan = "\"gpId\":\"8009\",\"name\":\"Morgan\",\"nobilityLevel\":1,\"cabins\":[{\"index\":0,\"state\":4}],\"sailors\":[]}";
		run_.Reply(22900, "[{\"sc\":0,\"availPraisedCount\":0," + morgan + ",{\"sc\":0,\"availPraisedCount\":1,\"praiseCount\":5," + morgan + "]");
		run_.Reply(22903, "{\"sc\":0,\"praiseCount\":5}");
		run_.Reply(22001, "{\"sc\":0,\"friends\":[]}");
		BudoIntroController intro = ToBudo(run_, "\"coin\":1000").GetComponentInChildren<BudoIntroController>();
		StepUntil(() => intro.nameLabel.text == "Morgan", 5, "the champion");

		Tap("viewBtnObj");
		Tap("ConfirmButton");
		StepUntil(() => Application.loadedLevelName == "FriendPeep" && Find<FriendPlayerInfoController>("FriendPlayerInfo") != null, 10, "the champion's ship");
		Assert.Contains("\"fGpId\":\"8009\"", run_.Requests(22903).Single());
		Assert.All(run_.Requests(22900), r => Assert.Contains("\"fGpId\":\"8009\"", r));
		FriendPlayerInfoController profile = Find<FriendPlayerInfoController>("FriendPlayerInfo");
		StepFor(0.2);
		Assert.True(profile.likedObject.activeSelf);
		Assert.Equal("5", profile.likeCountLabel.text);

		Tap("ReturnButton");
		StepUntil(() => Application.loadedLevelName == "ShipInside" && Find<UITabsComponent>("BudoTabPanel(Clone)") != null, 10, "the budo page again");
		run_.AssertCleanLog();
	}

	// F4: from the drift bottle's log (22904), the ship of a player who liked the player's is
	// visited (22900, the friends loaded first: 22001): the peep scene shows that player's profile,
	// the name with its nobility; the player likes it back (22903: the count the server gives), asks
	// the stranger as a friend (22003), and sails home.
	[Fact]
	public void LoggedPlayerShipIsVisitedLikedAndLeft()
	{
		run_.Reply(22001, "{\"sc\":0,\"friends\":[]}");
		run_.Reply(22900, "{\"sc\":0,\"gpId\":\"8009\",\"name\":\"Morgan\",\"nobilityLevel\":1,\"praiseCount\":3,\"cabins\":[{\"index\":0,\"state\":4}],\"sailors\":[]}");
		run_.Reply(22903, "{\"sc\":0,\"praiseCount\":4}");
		run_.Reply(22003, "{\"sc\":0}");
		VisitMorganFromTheLog();
		Assert.Contains("\"fGpId\":\"8009\"", run_.Requests(22900).Single());
		Assert.Single(run_.Requests(22001));
		Assert.Equal("Morgan", FriendManager.GetInstance().GetFriendPlayerInfo().GetUserName());
		FriendPlayerInfoController profile = Find<FriendPlayerInfoController>("FriendPlayerInfo");
		StepFor(0.2);
		Assert.StartsWith("Morgan ", profile.playerNameText.label.text);
		Assert.Equal("3", profile.likeCountLabel.text);
		Assert.False(profile.infoObject.activeSelf);

		Tap("LikeButton");
		StepUntil(() => profile.likedObject.activeSelf, 5, "the like");
		Assert.Contains("\"fGpId\":\"8009\"", run_.Requests(22903).Single());
		Assert.Equal("4", profile.likeCountLabel.text);
		Tap("AddButton");
		Assert.Equal("dialog_friend_add_notify", Text(Panel<WeakTipController>("WeakTipPanel").descTrans));
		Assert.Contains("\"fGpId\":\"8009\"", run_.Requests(22003).Single());

		Tap("ReturnButton");
		StepUntil(() => Application.loadedLevelName == "ShipInside" && UIManager.GetInstance() != null && UIManager.GetInstance().GetBasePanel() is BaseUIPanelController, 10, "home");
		Assert.False(FriendManager.GetInstance().IsFriendPeepMode());
		run_.AssertCleanLog();
	}

	// RK1 (peep and return): on the profile's likes ranking (20015), the first player's ship is
	// visited (the friends loaded first: 22001; then 22900); "return" sails home, where the profile
	// and the ranking open again.
	[Fact]
	public void RankedPlayerShipIsVisitedAndTheRankingReopens()
	{
		run_.Reply(20015, "{\"sc\":0,\"infos\":[{\"gpId\":\"8009\",\"name\":\"Morgan\",\"rank\":1,\"count\":40}]}");
		run_.Reply(22001, "{\"sc\":0,\"friends\":[]}");
		run_.Reply(22900, "{\"sc\":0,\"gpId\":\"8009\",\"name\":\"Morgan\",\"nobilityLevel\":1,\"cabins\":[{\"index\":0,\"state\":4}],\"sailors\":[]}");
		run_.ToShip();
		Tap("UserInfoButton");
		Tap("LikeRankButton");
		Tap("First/PeepButton");
		StepUntil(() => Application.loadedLevelName == "FriendPeep" && Find<FriendPlayerInfoController>("FriendPlayerInfo") != null, 10, "the player's ship");
		Assert.Contains("\"fGpId\":\"8009\"", run_.Requests(22900).Single());
		Assert.Single(run_.Requests(22001));

		StepFor(0.2);
		Tap("ReturnButton");
		StepUntil(() => Application.loadedLevelName == "ShipInside" && Find<LikeRankListController>("LikeRankListPanel(Clone)") != null, 10, "the ranking again");
		Assert.NotNull(Find<UserInfoController>("UserInfoPanel(Clone)"));
		run_.AssertCleanLog();
	}

	// BU4: the budo exchange tab lists the rewards of the reward config at their pirate-coin
	// price, the ones the player can pay for exchangeable; one exchanged (24015) takes the coins.
	[Fact]
	public void BudoExchangeTakesPirateCoins()
	{
		run_.ReplyConfigs(Config("GameConfigBudoReward", "[{\"knapsackType\":1,\"num\":2,\"score\":50},{\"knapsackType\":2,\"num\":1,\"score\":500}]"));
		run_.Reply(24016, "{\"sc\":0}");
		run_.Reply(24015, "{\"sc\":0,\"costPirateCoin\":50}");
		UITabsComponent budo = ToBudo(run_, "\"pirateCoin\":120");
		Tap("ExchangeTab");
		StepUntil(() => budo.GetComponentsInChildren<BudoExchangeItem>().Length == 2, 5, "the rewards");
		BudoExchangeController exchange = budo.GetComponentInChildren<BudoExchangeController>();
		BudoExchangeItem[] items = budo.GetComponentsInChildren<BudoExchangeItem>();
		Assert.Equal("120", exchange.scoreLabel.text);
		Assert.Equal(new[] { "50", "500" }, items.Select(i => i.valueLabel.text));
		Assert.Equal(new[] { true, false }, items.Select(i => i.exchangeButtonObj.activeSelf));

		Tap("ExchangeButton");
		StepUntil(() => exchange.scoreLabel.text == "70", 5, "the exchange");
		Assert.Contains("\"knapsackType\":1,\"data\":\"\",\"num\":2", run_.Requests(24015).Single());
		Assert.Equal(70, PlayerInfo.GetInstance().GetPirateCoin());
		run_.AssertCleanLog();
	}
}
