/*
 * Drives chat, friends and mail in a booted game. The main player acts through the panels, while a
 * second player joins the same server over a socket of her own. OpenScreen opens a system's panel,
 * Confirm answers yes to an open alert, ClickName taps the link on the other player's name, and
 * Souls builds a soul attachment. After every server round trip the tests wait on the client's
 * managers with TestGame.Until, because the answers arrive over later frames.
 */
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace Game.Tests
{
    // chat, friends and mail: LinFeng plays the game; MeiLan is another player on the same server, on a device of her own
    public class SocialTests
    {
        static GameManager Game { get { return Singleton<GameManager>.Instance; } }

        /// <summary>
        /// The id of the server the client logged into. The second player, mails and the silence
        /// are all addressed to it.
        /// </summary>
        static int ServerId { get { return Singleton<LoginManager>.Instance.CurServer.id; } }

        /// <summary>
        /// Enters the second player on the same server with her own login and name. The callers
        /// dispose her to make her leave.
        /// </summary>
        static SocketPlayer EnterMeiLan(GameServer server)
        {
            return SocketPlayer.Enter(server, ServerId, "meilan", "MeiLan");
        }

        // a screen of the Main scene, opened by its system's button
        static T OpenScreen<T>(SystemType system) where T : Component
        {
            TestGame.Click(System.Array.Find(Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>(true), b => b.systemType == system));
            T screen = null;
            Assert.True(TestGame.Until(() => (screen = Object.FindObjectOfType<T>()) != null));
            Assert.True(TestGame.Opened(screen));
            return screen;
        }

        /// <summary>
        /// Expects an alert already on screen; it asserts the alert is open and presses its yes
        /// button.
        /// </summary>
        static void Confirm()
        {
            AlertMessage alert = Object.FindObjectOfType<AlertMessage>();
            Assert.True(TestGame.Opened(alert));
            TestGame.Click(alert.btnYesChoice);
        }

        // the chat job: MeiLan's world line shows in LinFeng's chat preview and chat panel; his world line (for its cost) and his private line reach her, not to a name no player has
        [Fact]
        public void WorldAndPrivateLinesReachThePlayersOfTheServer()
        {
            TestGame.Boot((init, login, server) =>
            {
                MainScenePanel main = TestGame.EnterMainAsNewPlayer(login, "linfeng", "LinFeng");
                ChatMgr chatMgr = Game.ChatMgr;
                using (SocketPlayer meiLan = EnterMeiLan(server))
                {
                    meiLan.Send(new ReqSendWorldMessage { Content = "Welcome to the server" });
                    MainSceneChatPreview preview = main.chatView.GetComponent<MainSceneChatPreview>();
                    // The first world line must appear in the main scene's chat preview, and the
                    // preview must be open.
                    Assert.True(TestGame.Until(() => main.chatView.IsOpened && preview.labelPoolRewardInfo.text.Contains("Welcome to the server")));

                    ChatPanel chat = OpenScreen<ChatPanel>(SystemType.Chat);
                    Assert.Contains("Welcome to the server", chat.chatContent.GetComponentInChildren<ChatContentItem>().textLab.Text);

                    int soul = Game.MainPlayer.PlayerInfo.Soul;
                    // The text is put straight into the input, and the click sends it.
                    chat.worldMsgContentInput.value = "Hello MeiLan #1$"; // with an emoji
                    TestGame.Click(chat.sendMsgBtn);
                    // Blocks on the second player's socket until a world message from the main
                    // player arrives carrying the exact text, emoji code included.
                    meiLan.WaitFor<ResSendWorldMessage>(m => m.PlayerName == "LinFeng" && m.Content == "Hello MeiLan #1$");
                    int cost = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1).SpeakConsume;
                    // The world list then holds the welcome line and his own line, 2 in all, and
                    // the soul has fallen by the configured speak cost.
                    Assert.True(TestGame.Until(() => Game.MainPlayer.PlayerInfo.Soul == soul - cost && chatMgr.GetChatMsgList(ChatChannel.World).Count == 2));

                    TestGame.Click(chat.whisperChannelToggle);
                    chat.whisperMsgPlayerInput.value = "MeiLan";
                    chat.whisperMsgContentInput.value = "See you at the spring";
                    TestGame.Click(chat.sendMsgBtn);
                    ResSendPrivateChatMessage whisper = meiLan.WaitFor<ResSendPrivateChatMessage>(m => m.Content == "See you at the spring");
                    Assert.Equal("LinFeng", whisper.FromPlayerName);
                    // The list is taken once; the wait relies on the manager adding the echoed
                    // whisper to this same list.
                    List<ChatMsg> whispers = chatMgr.GetChatMsgList(ChatChannel.Whisper);
                    Assert.True(TestGame.Until(() => whispers.Count == 1)); // the line back to him
                    Assert.Contains("See you at the spring", whispers[0].Content);

                    // a private line to a name no player has is answered with the tip that he is not online or not there
                    chat.whisperMsgPlayerInput.value = "Nobody";
                    chat.whisperMsgContentInput.value = "Are you there?";
                    TestGame.Click(chat.sendMsgBtn);
                    AlertMessage alert = null;
                    // The alert's message must equal language string 5017.
                    Assert.True(TestGame.Until(() => (alert = Object.FindObjectOfType<AlertMessage>()) != null && alert.labMessage.text == LanUtil.GetLanStr(5017)));
                }
            });
        }

        // a click on MeiLan's name in her world line opens the player popup: its whisper button puts her name in the private
        // channel, its view button opens her info, its blacklist button puts her on his blacklist once confirmed
        [Fact]
        public void APlayersNameInTheChatOpensHerPopup()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "linfeng", "LinFeng");
                using (SocketPlayer meiLan = EnterMeiLan(server))
                {
                    meiLan.Send(new ReqSendWorldMessage { Content = "Welcome to the server" });
                    ChatPanel chat = OpenScreen<ChatPanel>(SystemType.Chat);
                    // The popup sits on the chat panel's player link object.
                    PlayerLinkPanel popup = chat.playerLinkPanel.GetComponent<PlayerLinkPanel>();
                    ClickName(chat);
                    Assert.True(TestGame.Opened(popup));
                    TestGame.Click(popup.whisperChatBtn);
                    Assert.True(TestGame.Until(() => !popup.GetComponent<OpenClosePanel>().IsOpened));
                    // The whisper button closes the popup, switches to the whisper channel and
                    // fills in her name.
                    Assert.True(chat.whisperChannelToggle.value);
                    Assert.Equal("MeiLan", chat.whisperMsgPlayerInput.value);

                    // The test switches back to the world channel so her line, and the name in it,
                    // shows again.
                    TestGame.Click(chat.worldToggle);
                    ClickName(chat);
                    Assert.True(TestGame.Opened(popup));
                    TestGame.Click(popup.viewBtn);
                    OtherPlayerInfo info = null;
                    Assert.True(TestGame.Until(() => (info = Object.FindObjectOfType<OtherPlayerInfo>()) != null && TestGame.Opened(info)));
                    Assert.Equal("MeiLan", info.labName.text);
                    TestGame.Click(info.transform.Find("closeBtn"));

                    ClickName(chat);
                    Assert.True(TestGame.Opened(popup));
                    TestGame.Click(popup.blackBtn);
                    Confirm();
                    // Blacklisting from the popup is checked by name here; the friends test checks
                    // it by id.
                    Assert.True(TestGame.Until(() => Game.FriendMgr.IsInRelationshipList(RelationshipType.BlackList, "MeiLan")));
                }
            });
        }

        // the player taps the underlined name printed in MeiLan's world line
        static void ClickName(ChatPanel chat)
        {
            ChatContentItem line = null;
            Assert.True(TestGame.Until(() => (line = chat.chatContent.GetComponentInChildren<ChatContentItem>()) != null && line.textLab.Text.Contains("Welcome")));
            UILabel label = line.textLab.lab;
            // Scans the label's top row one unit at a time, from -width/2 to width/2 in local
            // coordinates, one unit below the top edge, and stops at the first point over a link.
            // The range assumes the label's pivot is centred.
            for (float x = -label.width / 2f; x < label.width / 2f; x++)
            {
                Vector3 point = label.transform.TransformPoint(new Vector3(x, label.height / 2f - 1, 0));
                if (label.GetUrlAtPosition(point) != null)
                {
                    // The found point is stored as the camera's last hit before the tap. If no
                    // link is found, lastHit keeps its earlier point.
                    UICamera.lastHit.point = point;
                    break;
                }
            }
            TestGame.Click(line.textLab);
        }

        // an empty line, or any line of a silenced player, is never sent
        [Fact]
        public void AnEmptyOrSilencedLineIsNotSent()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "linfeng", "LinFeng");
                ChatPanel chat = OpenScreen<ChatPanel>(SystemType.Chat);
                int soul = Game.MainPlayer.PlayerInfo.Soul;
                chat.worldMsgContentInput.value = "";
                // An empty line sends nothing; the later checks on the world list and the soul
                // confirm this.
                TestGame.Click(chat.sendMsgBtn);

                // The silence is set on the server, and the client's IsSilence turns true once it
                // is told.
                server.Silence(ServerId, "LinFeng", 2000);
                Assert.True(TestGame.Until(() => Game.ChatMgr.IsSilence));
                chat.worldMsgContentInput.value = "Is anyone there?";
                TestGame.Click(chat.sendMsgBtn);
                // A refused line stays in the input instead of being cleared.
                Assert.Equal("Is anyone there?", chat.worldMsgContentInput.value);
                // With a test that is always false, Until simply waits out the half-second.
                TestGame.Until(() => false, 0.5); // half a second for a line that would come back
                Assert.Empty(Game.ChatMgr.GetChatMsgList(ChatChannel.World));
                Assert.Equal(soul, Game.MainPlayer.PlayerInfo.Soul);
                Assert.True(TestGame.Until(() => !Game.ChatMgr.IsSilence)); // the silence runs out (and leaves no later game silenced)
            });
        }

        // the operators' system announcement (a row of the announcement table) shows in the chat panel's world channel
        [Fact]
        public void ASystemAnnouncementShowsInTheWorldChannel()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "linfeng", "LinFeng");
                server.AnnounceSystem(1, "The hot spring opens at eight");
                // The expected line is the announcement row's language string with the server's
                // text formatted into it, so the check follows the table.
                string line = string.Format(LanUtil.GetLanStr(Singleton<ConfigManager>.Instance.AnnouncementConfig.GetConfigById(1).AnnouncementContentID), "The hot spring opens at eight");
                Assert.True(TestGame.Until(() => Game.ChatMgr.GetChatMsgList(ChatChannel.World).Exists(msg => msg.Content.Contains(line))));
                ChatPanel chat = OpenScreen<ChatPanel>(SystemType.Chat);
                Assert.True(TestGame.Until(() => System.Array.Exists(chat.chatContent.GetComponentsInChildren<ChatContentItem>(), item => item.textLab.Text.Contains(line))));
            });
        }

        // the friends job: MeiLan added by name (an unknown name refused), listed, viewed, moved to the blacklist and back
        [Fact]
        public void AddsAFriendByNameViewsHerAndMovesHerToTheBlacklistAndBack()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "linfeng", "LinFeng");
                FriendMgr friendMgr = Game.FriendMgr;
                List<AddRelationshipResult> results = new List<AddRelationshipResult>();
                // Each add result is collected in order: the success first, then the refusal.
                friendMgr.OnAddRelationshipEvent += (type, result) => results.Add(result);
                FriendsRelationshipPanel friends = OpenScreen<FriendsRelationshipPanel>(SystemType.FriendRelationship);
                long meiLanId;
                using (SocketPlayer meiLan = EnterMeiLan(server))
                {
                    // The id is kept so the blacklist can be checked after her socket has closed.
                    meiLanId = meiLan.PlayerId;
                    friends.input.value = "MeiLan";
                    TestGame.Click(friends.searchAddFriendBtn);
                    Assert.True(TestGame.Until(() => results.Count == 1));
                    // Adding her sends her a notice that names the main player.
                    meiLan.WaitFor<ResRelationshipPlayerNoticeMessage>(m => m.FromPlayerName == "LinFeng");
                }
                RelationshipPlayer friend = friendMgr.GetRelationshipPlayerList(RelationshipType.FriendsList)[0];
                // Her offline time reads -1 while she is online and changes once her socket has
                // closed.
                Assert.True(TestGame.Until(() => friend.OfflineTime != -1)); // she left
                RelationshipPlayerItem item = friends.friendsListPanel.GetComponentInChildren<RelationshipPlayerItem>();
                Assert.Equal("MeiLan", item.playerNameLab.text);

                friends.input.value = "Nobody";
                TestGame.Click(friends.searchAddFriendBtn);
                Assert.True(TestGame.Until(() => results.Count == 2));
                // A known name succeeds, and an unknown name gives InvalidOperation.
                Assert.Equal(new[] { AddRelationshipResult.Success, AddRelationshipResult.InvalidOperation }, results);

                TestGame.Click(item.viewBtn);
                OtherPlayerInfo info = null;
                Assert.True(TestGame.Until(() => (info = Object.FindObjectOfType<OtherPlayerInfo>()) != null && TestGame.Opened(info)));
                Assert.Equal("MeiLan", info.labName.text);
                Assert.NotEqual("0", info.labFightCapacity.text); // her power and characters, as the Main scene's sync gives them
                Assert.NotEmpty(info.characters.GetComponentsInChildren<CharacterItemInfo>());
                TestGame.Click(info.addBlackBtn);
                Confirm();
                Assert.True(TestGame.Until(() => friendMgr.IsInRelationshipList(RelationshipType.BlackList, meiLanId)));
                // Moving a friend to the blacklist leaves the friends list empty.
                Assert.Equal(0, friendMgr.GetCurrentPlayerCount(RelationshipType.FriendsList));

                TestGame.Click(friends.blackToggle);
                BlackListPanel blackList = friends.blackListPanel.GetComponent<BlackListPanel>();
                Assert.True(TestGame.Opened(blackList));
                // The row must be selected through its toggle before the remove button acts on it.
                TestGame.Click(blackList.GetComponentInChildren<RelationshipPlayerItem>().selectToggle);
                TestGame.Click(blackList.removePlayerBtn);
                Confirm();
                Assert.True(TestGame.Until(() => friendMgr.GetCurrentPlayerCount(RelationshipType.BlackList) == 0));
            });
        }

        static List<ItemInfo> Souls(int count)
        {
            // The item id is the soul attribute's numeric value, so taking the attachment raises
            // the soul instead of adding a bag item.
            return new List<ItemInfo> { new ItemInfo { ItemId = (int)PlayerAttributeType.Soul, ItemCount = count } };
        }

        // the mail job: a mail the operators put in LinFeng's box shows in the mail panel, is read, and its attachment taken
        [Fact]
        public void AMailInTheBoxIsReadAndItsAttachmentTaken()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "linfeng", "LinFeng");
                MailMgr mailMgr = Game.MailMgr;
                List<ItemInfo> gift = Souls(50);
                gift.Add(new ItemInfo { ItemId = 31001, ItemCount = 2 }); // an item for the bag
                long mailId = server.PutMail(ServerId, "LinFeng", "Welcome", "GM", "A gift for you", gift);
                // The mail reaches the client unasked; the panel opens only once the box holds it.
                Assert.True(TestGame.Until(() => mailMgr.MailInfo.Count == 1));
                MailPanel mail = OpenScreen<MailPanel>(SystemType.Mail);
                MailItem item = mail.wrapMail.GetComponentInChildren<MailItem>();
                Assert.Equal("Welcome", item.labTitle.text);

                TestGame.Click(item.btnBack);
                MailContent content = mail.mailContent.GetComponent<MailContent>();
                Assert.True(TestGame.Until(() => mail.mailContent.IsOpened));
                Assert.Equal("A gift for you", content.labContent.text);
                // Reading the mail sets its status to 1.
                Assert.Equal(1, mailMgr.GetMailInfoById(mailId).Status);

                int soul = Game.MainPlayer.PlayerInfo.Soul;
                TestGame.Click(content.btnPick);
                // Once no mail has an attachment left, the soul has risen by 50 and the bag holds
                // 2 of the item.
                Assert.True(TestGame.Until(() => !mailMgr.HasAttachMail));
                Assert.Equal(soul + 50, Game.MainPlayer.PlayerInfo.Soul);
                Assert.True(TestGame.Until(() => Game.ItemMgr.GetItemCount(31001) == 2));
            });
        }

        // a list longer than its rows: seven mails in the mail panel's few rows, which the player drags up to the last
        // mail (the rows recycled as the list scrolls), reads and takes
        [Fact]
        public void TheMailListScrollsToAMailBeyondItsRows()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "linfeng", "LinFeng");
                // Seven mails of 10 soul each, titled Mail0 to Mail6.
                for (int i = 0; i < 7; i++)
                {
                    server.PutMail(ServerId, "LinFeng", "Mail" + i, "GM", "Gift " + i, Souls(10));
                }
                Assert.True(TestGame.Until(() => Game.MailMgr.MailInfo.Count == 7));
                TestGame.Click(System.Array.Find(Object.FindObjectOfType<SystemGridPanel>().GetComponentsInChildren<SystemButton>(true), b => b.systemType == SystemType.Mail));
                MailPanel mail = null;
                Assert.True(TestGame.Until(() => (mail = Object.FindObjectOfType<MailPanel>()) != null));
                Assert.True(TestGame.Opened(mail));
                MailItem[] rows = mail.wrapMail.GetComponentsInChildren<MailItem>();
                // The panel builds fewer rows than there are mails, so Mail6 has no row until
                // scrolling reuses one for it.
                Assert.True(rows.Length < 7);
                Assert.Equal("Mail0", rows[0].labTitle.text);
                for (int i = 0; i < 5; i++)
                {
                    // Five upward drags of 100, each followed by a frame, are what the test counts
                    // on to bring the last mail into view.
                    mail.scrollView.SendMessage("OnDrag", new Vector2(0f, 100f));
                    PlayerLoop.Update();
                }
                // If the drags did not reach Mail6, this is null and the click below fails.
                MailItem last = System.Array.Find(mail.wrapMail.GetComponentsInChildren<MailItem>(), row => row.labTitle.text == "Mail6");
                int soul = Game.MainPlayer.PlayerInfo.Soul;
                TestGame.Click(last.btnBack);
                MailContent content = mail.mailContent.GetComponent<MailContent>();
                Assert.True(TestGame.Until(() => mail.mailContent.IsOpened));
                Assert.Equal("Gift 6", content.labContent.text);
                // Only Mail6's attachment is taken, so the soul rises by exactly 10.
                TestGame.Click(content.btnPick);
                Assert.True(TestGame.Until(() => Game.MainPlayer.PlayerInfo.Soul == soul + 10));
            });
        }

        // an attachment is given once: taking all takes each mail's, and nothing is left to take again
        [Fact]
        public void AnAttachmentIsTakenOnce()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "linfeng", "LinFeng");
                MailMgr mailMgr = Game.MailMgr;
                long firstId = server.PutMail(ServerId, "LinFeng", "First", "GM", "", Souls(10));
                server.PutMail(ServerId, "LinFeng", "Second", "GM", "", Souls(20));
                Assert.True(TestGame.Until(() => mailMgr.MailInfo.Count == 2));
                int soul = Game.MainPlayer.PlayerInfo.Soul;
                TestGame.Click(OpenScreen<MailPanel>(SystemType.Mail).btnGetAllAttch);
                // Take-all must leave no mail with an attachment before the second requests are
                // made.
                Assert.True(TestGame.Until(() => !mailMgr.HasAttachMail));
                ItemInfo lack;
                // Asking again, for one mail or for all, gives NoAttach from the manager.
                Assert.Equal(MailMgr.GetAttachRsult.NoAttach, mailMgr.ReqGetMailAttach(firstId, out lack));
                Assert.Equal(MailMgr.GetAttachRsult.NoAttach, mailMgr.ReqGetAllMailAttach(out lack));
                // The wait lets any stray server answer arrive before the soul is checked at 10 +
                // 20 = 30 more.
                TestGame.Until(() => false, 0.3);
                Assert.Equal(soul + 30, Game.MainPlayer.PlayerInfo.Soul);
            });
        }
    }
}
