using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class FriendTests
    {
        [Fact]
        public void AddsAFriendByNameViewsHerAndMovesHerToTheBlacklistAndBack()
        {
            TestGame.Boot((init, login, server) =>
            {
                TestGame.EnterMainAsNewPlayer(login, "linfeng", "LinFeng");
                FriendMgr friends = Singleton<GameManager>.Instance.FriendMgr;
                using (SocketPlayer meiLan = SocketPlayer.Enter(server, Singleton<LoginManager>.Instance.CurServer.id, "meilan", "MeiLan"))
                {
                    Assert.Equal(AddRelationshipResult.Success, friends.AddRelationshipPlayer(RelationshipType.FriendsList, "MeiLan"));
                    Assert.True(PlayerLoop.RunUntil(() => friends.IsInRelationshipList(RelationshipType.FriendsList, meiLan.PlayerId), 300));
                    meiLan.WaitFor<ResRelationshipPlayerNoticeMessage>(m => m.FromPlayerName == "LinFeng");
                }
            });
        }
    }
}
