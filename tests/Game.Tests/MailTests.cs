using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MailTests
    {
        [Fact]
        public void AMailPutInTheBoxIsReadAndItsAttachmentTakenOnce()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "linfeng", "LinFeng");
                GameManager game = Singleton<GameManager>.Instance;
                MailMgr mail = game.MailMgr;
                long mailId = server.PutMail(game.MainPlayer.PlayerInfo.PlayerId, "Welcome", "GM", "A gift", new List<ItemInfo> { new ItemInfo { ItemId = (int)PlayerAttributeType.Soul, ItemCount = 50 } });
                Assert.True(PlayerLoop.RunUntil(() => mail.MailInfo.Count == 1, 300));
                mail.ReqReadMail(mailId);
                Assert.True(PlayerLoop.RunUntil(() => mail.GetMailInfoById(mailId).Status == 1, 300));
                int soul = game.MainPlayer.PlayerInfo.Soul;
                ItemInfo lack;
                Assert.Equal(MailMgr.GetAttachRsult.Success, mail.ReqGetMailAttach(mailId, out lack));
                Assert.True(PlayerLoop.RunUntil(() => game.MainPlayer.PlayerInfo.Soul == soul + 50, 300));
                Assert.Equal(MailMgr.GetAttachRsult.NoAttach, mail.ReqGetMailAttach(mailId, out lack));
            });
        }
    }
}
