/*
 * Maps message ids to message types and dispatches received messages to per-type handler lists.
 * The constructor scans the assembly that holds Message for concrete subclasses, creates each once
 * to read GetId(), and records id → type; CreateMessage later builds a fresh instance for an
 * incoming id. Handlers live in _messageEvents keyed by the message's runtime type. Each
 * OnResXxxMessage event's add and remove go through AddEvent and RemoveEvent, and DispatchMessage
 * invokes the delegate stored for message.GetType().
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 消息协议: 按消息id创建消息(反射所有 Message 子类的 GetId()), 并为每种收到的消息触发对应的 OnResXxxMessage 事件
/// </summary>
public class Protocol {
	/// <summary>
	/// On a duplicate id, the type met later in GetTypes() replaces the earlier one.
	/// </summary>
	private Dictionary<int, Type> _messageTypes = new Dictionary<int, Type>();
	/// <summary>
	/// A key can remain with a null delegate after its last handler is removed.
	/// </summary>
	private Dictionary<Type, MessageEvent.MessageDelegate> _messageEvents = new Dictionary<Type, MessageEvent.MessageDelegate>();

	public Protocol() {
		foreach (Type type in typeof(Message).Assembly.GetTypes()) {
			// GetConstructor(Type.EmptyTypes) finds only public parameterless constructors, so
			// types without one get no id and CreateMessage can never build them.
			if (!type.IsSubclassOf(typeof(Message)) || type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) {
				continue;
			}
			// A throwaway instance is made just to read its id, so GetId must work on a freshly
			// constructed message, and constructor side effects run once here.
			int id = ((Message)Activator.CreateInstance(type)).GetId();
			// Duplicates are reported only when Global.DEBUG is true, but the overwrite below
			// happens either way.
			if (_messageTypes.ContainsKey(id) && Global.DEBUG) {
				Debug.LogWarning(string.Format("Message id {0} used by {1} and {2}", id, _messageTypes[id].Name, type.Name));
			}
			_messageTypes[id] = type;
		}
	}

	/// <summary> 按id创建消息, 未知id返回null </summary>
	public Message CreateMessage(int id) {
		Type type;
		// An unknown id returns null, which the caller has to check before reading the body.
		if (!_messageTypes.TryGetValue(id, out type)) {
			return null;
		}
		// Each call returns a new instance, so a received message is never shared with an earlier
		// one.
		return (Message)Activator.CreateInstance(type);
	}

	/// <summary> 触发消息对应的事件 </summary>
	public void DispatchMessage(Message message) {
		MessageEvent.MessageDelegate messageEvent;
		// The lookup uses the exact runtime type, so a subclass of ResErrorMessage would not reach
		// OnResErrorMessage handlers. The null check covers keys whose handlers were all removed.
		if (_messageEvents.TryGetValue(message.GetType(), out messageEvent) && messageEvent != null) {
			// Handlers run in subscription order; one that throws stops the rest, and the
			// exception leaves DispatchMessage.
			messageEvent(message);
		}
	}

	private void AddEvent(Type type, MessageEvent.MessageDelegate value) {
		MessageEvent.MessageDelegate messageEvent;
		// For a new type TryGetValue leaves messageEvent null, and null + value is just value, so
		// the first subscription creates the entry.
		_messageEvents.TryGetValue(type, out messageEvent);
		// Adding the same handler twice makes it run twice per message.
		_messageEvents[type] = messageEvent + value;
	}

	private void RemoveEvent(Type type, MessageEvent.MessageDelegate value) {
		MessageEvent.MessageDelegate messageEvent;
		// Removing from a type never subscribed does nothing. Removing a handler that isn't in the
		// list leaves it unchanged, and subtraction removes only the last matching occurrence.
		if (_messageEvents.TryGetValue(type, out messageEvent)) {
			_messageEvents[type] = messageEvent - value;
		}
	}

	/// <summary>
	/// Handlers receive the base Message and cast it to ResAchievementInfoMessage themselves; only
	/// the typeof argument in the accessors decides which messages arrive.
	/// </summary>
	public event MessageEvent.MessageDelegate OnResAchievementInfoMessage {
		add { AddEvent(typeof(ResAchievementInfoMessage), value); }
		remove { RemoveEvent(typeof(ResAchievementInfoMessage), value); }
	}

	/// <summary>
	/// This key is separate from OnResAchievementInfoMessage above; subscribing to one never
	/// receives the other's messages.
	/// </summary>
	public event MessageEvent.MessageDelegate OnResAchievementInfosMessage {
		add { AddEvent(typeof(ResAchievementInfosMessage), value); }
		remove { RemoveEvent(typeof(ResAchievementInfosMessage), value); }
	}

	/// <summary>
	/// Subscribing only edits the handler dictionary; messages arrive only when something passes
	/// them to DispatchMessage.
	/// </summary>
	public event MessageEvent.MessageDelegate OnResAchievementRewardMessage {
		add { AddEvent(typeof(ResAchievementRewardMessage), value); }
		remove { RemoveEvent(typeof(ResAchievementRewardMessage), value); }
	}

	/// <summary>
	/// A handler may subscribe to other types while a dispatch runs, because DispatchMessage reads
	/// one entry and does not enumerate the dictionary.
	/// </summary>
	public event MessageEvent.MessageDelegate OnResActiveDailyMissionMessage {
		add { AddEvent(typeof(ResActiveDailyMissionMessage), value); }
		remove { RemoveEvent(typeof(ResActiveDailyMissionMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResAddRelationshipPlayerMessage {
		add { AddEvent(typeof(ResAddRelationshipPlayerMessage), value); }
		remove { RemoveEvent(typeof(ResAddRelationshipPlayerMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResAdvanceTrialInfoMessage {
		add { AddEvent(typeof(ResAdvanceTrialInfoMessage), value); }
		remove { RemoveEvent(typeof(ResAdvanceTrialInfoMessage), value); }
	}

	/// <summary>
	/// This is distinct from OnResGMAnnouncementIMMessage further down, which has its own key.
	/// </summary>
	public event MessageEvent.MessageDelegate OnResAnnouncementIMMessage {
		add { AddEvent(typeof(ResAnnouncementIMMessage), value); }
		remove { RemoveEvent(typeof(ResAnnouncementIMMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResAnswerInfoMessage {
		add { AddEvent(typeof(ResAnswerInfoMessage), value); }
		remove { RemoveEvent(typeof(ResAnswerInfoMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResArenaChallengeMessage {
		add { AddEvent(typeof(ResArenaChallengeMessage), value); }
		remove { RemoveEvent(typeof(ResArenaChallengeMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResArenaFinishMessage {
		add { AddEvent(typeof(ResArenaFinishMessage), value); }
		remove { RemoveEvent(typeof(ResArenaFinishMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResArenaInfoMessage {
		add { AddEvent(typeof(ResArenaInfoMessage), value); }
		remove { RemoveEvent(typeof(ResArenaInfoMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResBattleAttributeMessage {
		add { AddEvent(typeof(ResBattleAttributeMessage), value); }
		remove { RemoveEvent(typeof(ResBattleAttributeMessage), value); }
	}

	/// <summary>
	/// Every event here uses MessageEvent.MessageDelegate, so each handler has the signature
	/// void(Message).
	/// </summary>
	public event MessageEvent.MessageDelegate OnResCampExtendInfoChangeMessage {
		add { AddEvent(typeof(ResCampExtendInfoChangeMessage), value); }
		remove { RemoveEvent(typeof(ResCampExtendInfoChangeMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResCampExtendListMessage {
		add { AddEvent(typeof(ResCampExtendListMessage), value); }
		remove { RemoveEvent(typeof(ResCampExtendListMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResCampInfoChangeMessage {
		add { AddEvent(typeof(ResCampInfoChangeMessage), value); }
		remove { RemoveEvent(typeof(ResCampInfoChangeMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResCampListMessage {
		add { AddEvent(typeof(ResCampListMessage), value); }
		remove { RemoveEvent(typeof(ResCampListMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResCampRewardResultMessage {
		add { AddEvent(typeof(ResCampRewardResultMessage), value); }
		remove { RemoveEvent(typeof(ResCampRewardResultMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResCharacterFightingRankDataMessage {
		add { AddEvent(typeof(ResCharacterFightingRankDataMessage), value); }
		remove { RemoveEvent(typeof(ResCharacterFightingRankDataMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResCharacterInfoMessage {
		add { AddEvent(typeof(ResCharacterInfoMessage), value); }
		remove { RemoveEvent(typeof(ResCharacterInfoMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResCharacterListMessage {
		add { AddEvent(typeof(ResCharacterListMessage), value); }
		remove { RemoveEvent(typeof(ResCharacterListMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResCharacterRankingDataMessage {
		add { AddEvent(typeof(ResCharacterRankingDataMessage), value); }
		remove { RemoveEvent(typeof(ResCharacterRankingDataMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResCleanLevelMessage {
		add { AddEvent(typeof(ResCleanLevelMessage), value); }
		remove { RemoveEvent(typeof(ResCleanLevelMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResCloseGameServerMessage {
		add { AddEvent(typeof(ResCloseGameServerMessage), value); }
		remove { RemoveEvent(typeof(ResCloseGameServerMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResCreatePlayerResultMessage {
		add { AddEvent(typeof(ResCreatePlayerResultMessage), value); }
		remove { RemoveEvent(typeof(ResCreatePlayerResultMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResDailyMissionInfoMessage {
		add { AddEvent(typeof(ResDailyMissionInfoMessage), value); }
		remove { RemoveEvent(typeof(ResDailyMissionInfoMessage), value); }
	}

	/// <summary>
	/// Infos and Info are different types with separate keys, so a handler that wants both must
	/// subscribe to each.
	/// </summary>
	public event MessageEvent.MessageDelegate OnResDailyMissionInfosMessage {
		add { AddEvent(typeof(ResDailyMissionInfosMessage), value); }
		remove { RemoveEvent(typeof(ResDailyMissionInfosMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResDailyMissionRewardMessage {
		add { AddEvent(typeof(ResDailyMissionRewardMessage), value); }
		remove { RemoveEvent(typeof(ResDailyMissionRewardMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResDeathPowerInfoMessage {
		add { AddEvent(typeof(ResDeathPowerInfoMessage), value); }
		remove { RemoveEvent(typeof(ResDeathPowerInfoMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResDestinyInfoMessage {
		add { AddEvent(typeof(ResDestinyInfoMessage), value); }
		remove { RemoveEvent(typeof(ResDestinyInfoMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResDestinyRewardMessage {
		add { AddEvent(typeof(ResDestinyRewardMessage), value); }
		remove { RemoveEvent(typeof(ResDestinyRewardMessage), value); }
	}

	/// <summary>
	/// Error responses reach these handlers only when their runtime type is exactly
	/// ResErrorMessage; Protocol does not read the MessageError values.
	/// </summary>
	public event MessageEvent.MessageDelegate OnResErrorMessage {
		add { AddEvent(typeof(ResErrorMessage), value); }
		remove { RemoveEvent(typeof(ResErrorMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResEscortInfoMessage {
		add { AddEvent(typeof(ResEscortInfoMessage), value); }
		remove { RemoveEvent(typeof(ResEscortInfoMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResEscortRobFinishMessage {
		add { AddEvent(typeof(ResEscortRobFinishMessage), value); }
		remove { RemoveEvent(typeof(ResEscortRobFinishMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResEscortRobMessage {
		add { AddEvent(typeof(ResEscortRobMessage), value); }
		remove { RemoveEvent(typeof(ResEscortRobMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResExchangeCodeRewardMessage {
		add { AddEvent(typeof(ResExchangeCodeRewardMessage), value); }
		remove { RemoveEvent(typeof(ResExchangeCodeRewardMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResEquipInfoMessage {
		add { AddEvent(typeof(ResEquipInfoMessage), value); }
		remove { RemoveEvent(typeof(ResEquipInfoMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResExchangeInfoMessage {
		add { AddEvent(typeof(ResExchangeInfoMessage), value); }
		remove { RemoveEvent(typeof(ResExchangeInfoMessage), value); }
	}

	/// <summary>
	/// A handler removed during its own invocation still completes the current dispatch, since the
	/// delegate being invoked was fetched before it ran.
	/// </summary>
	public event MessageEvent.MessageDelegate OnResExchangeMessage {
		add { AddEvent(typeof(ResExchangeMessage), value); }
		remove { RemoveEvent(typeof(ResExchangeMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResFreePrivilegeCardMessage {
		add { AddEvent(typeof(ResFreePrivilegeCardMessage), value); }
		remove { RemoveEvent(typeof(ResFreePrivilegeCardMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResGMAnnouncementIMMessage {
		add { AddEvent(typeof(ResGMAnnouncementIMMessage), value); }
		remove { RemoveEvent(typeof(ResGMAnnouncementIMMessage), value); }
	}

	/// <summary>
	/// Subscribing while a message of this same type is being dispatched takes effect from the next
	/// message, because the fetched delegate is immutable.
	/// </summary>
	public event MessageEvent.MessageDelegate OnResGameStartMessage {
		add { AddEvent(typeof(ResGameStartMessage), value); }
		remove { RemoveEvent(typeof(ResGameStartMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResGangApplyerListMessage {
		add { AddEvent(typeof(ResGangApplyerListMessage), value); }
		remove { RemoveEvent(typeof(ResGangApplyerListMessage), value); }
	}

	/// <summary>
	/// Messages are not stored, so a handler added after one has been dispatched never sees it.
	/// </summary>
	public event MessageEvent.MessageDelegate OnResGangBagGetInfoMessage {
		add { AddEvent(typeof(ResGangBagGetInfoMessage), value); }
		remove { RemoveEvent(typeof(ResGangBagGetInfoMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResGangBagListMessage {
		add { AddEvent(typeof(ResGangBagListMessage), value); }
		remove { RemoveEvent(typeof(ResGangBagListMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResGangBattleInfoMessage {
		add { AddEvent(typeof(ResGangBattleInfoMessage), value); }
		remove { RemoveEvent(typeof(ResGangBattleInfoMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResGangBattleRankDataMessage {
		add { AddEvent(typeof(ResGangBattleRankDataMessage), value); }
		remove { RemoveEvent(typeof(ResGangBattleRankDataMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResGangBattleScoreAndRankMessage {
		add { AddEvent(typeof(ResGangBattleScoreAndRankMessage), value); }
		remove { RemoveEvent(typeof(ResGangBattleScoreAndRankMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResGetMailAttachMessage {
		add { AddEvent(typeof(ResGetMailAttachMessage), value); }
		remove { RemoveEvent(typeof(ResGetMailAttachMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResGangChangeNameMessage {
		add { AddEvent(typeof(ResGangChangeNameMessage), value); }
		remove { RemoveEvent(typeof(ResGangChangeNameMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResGangDetailMessage {
		add { AddEvent(typeof(ResGangDetailMessage), value); }
		remove { RemoveEvent(typeof(ResGangDetailMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResGangJoinableListMessage {
		add { AddEvent(typeof(ResGangJoinableListMessage), value); }
		remove { RemoveEvent(typeof(ResGangJoinableListMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResGangLogMessage {
		add { AddEvent(typeof(ResGangLogMessage), value); }
		remove { RemoveEvent(typeof(ResGangLogMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResGangMemberCharactersMessage {
		add { AddEvent(typeof(ResGangMemberCharactersMessage), value); }
		remove { RemoveEvent(typeof(ResGangMemberCharactersMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResGangOperationResultMessage {
		add { AddEvent(typeof(ResGangOperationResultMessage), value); }
		remove { RemoveEvent(typeof(ResGangOperationResultMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResGangPrayListMessage {
		add { AddEvent(typeof(ResGangPrayListMessage), value); }
		remove { RemoveEvent(typeof(ResGangPrayListMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResGangSearchMessage {
		add { AddEvent(typeof(ResGangSearchMessage), value); }
		remove { RemoveEvent(typeof(ResGangSearchMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResGangSelfActivityMessage {
		add { AddEvent(typeof(ResGangSelfActivityMessage), value); }
		remove { RemoveEvent(typeof(ResGangSelfActivityMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResGangWorshipRewardMessage {
		add { AddEvent(typeof(ResGangWorshipRewardMessage), value); }
		remove { RemoveEvent(typeof(ResGangWorshipRewardMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResGangInstanceListMessage {
		add { AddEvent(typeof(ResGangInstanceListMessage), value); }
		remove { RemoveEvent(typeof(ResGangInstanceListMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResGangInstanceFinishMessage {
		add { AddEvent(typeof(ResGangInstanceFinishMessage), value); }
		remove { RemoveEvent(typeof(ResGangInstanceFinishMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResGangSupportListMessage {
		add { AddEvent(typeof(ResGangSupportListMessage), value); }
		remove { RemoveEvent(typeof(ResGangSupportListMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResGetResourceUpdateRewardMessage {
		add { AddEvent(typeof(ResGetResourceUpdateRewardMessage), value); }
		remove { RemoveEvent(typeof(ResGetResourceUpdateRewardMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResGmSuggestToPlayerMessage {
		add { AddEvent(typeof(ResGmSuggestToPlayerMessage), value); }
		remove { RemoveEvent(typeof(ResGmSuggestToPlayerMessage), value); }
	}

	/// <summary>
	/// Unsubscribing with another delegate instance for the same method and target still removes
	/// it, since delegate equality compares target and method.
	/// </summary>
	public event MessageEvent.MessageDelegate OnResGuestLoginMessage {
		add { AddEvent(typeof(ResGuestLoginMessage), value); }
		remove { RemoveEvent(typeof(ResGuestLoginMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResGuideScoreMessage {
		add { AddEvent(typeof(ResGuideScoreMessage), value); }
		remove { RemoveEvent(typeof(ResGuideScoreMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResIchigoBallMessage {
		add { AddEvent(typeof(ResIchigoBallMessage), value); }
		remove { RemoveEvent(typeof(ResIchigoBallMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResIchigoGameOverMessage {
		add { AddEvent(typeof(ResIchigoGameOverMessage), value); }
		remove { RemoveEvent(typeof(ResIchigoGameOverMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResInvestResultMessage {
		add { AddEvent(typeof(ResInvestResultMessage), value); }
		remove { RemoveEvent(typeof(ResInvestResultMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResItemChangeMessage {
		add { AddEvent(typeof(ResItemChangeMessage), value); }
		remove { RemoveEvent(typeof(ResItemChangeMessage), value); }
	}

	/// <summary>
	/// Every handler of this type receives the same message object, so changes one handler makes
	/// are seen by the handlers after it.
	/// </summary>
	public event MessageEvent.MessageDelegate OnResItemListMessage {
		add { AddEvent(typeof(ResItemListMessage), value); }
		remove { RemoveEvent(typeof(ResItemListMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResKnifeInfoMessage {
		add { AddEvent(typeof(ResKnifeInfoMessage), value); }
		remove { RemoveEvent(typeof(ResKnifeInfoMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResKnifeSkinConfigMessage {
		add { AddEvent(typeof(ResKnifeSkinConfigMessage), value); }
		remove { RemoveEvent(typeof(ResKnifeSkinConfigMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResKnifeSkinMessage {
		add { AddEvent(typeof(ResKnifeSkinMessage), value); }
		remove { RemoveEvent(typeof(ResKnifeSkinMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResKnifeUpgradeMessage {
		add { AddEvent(typeof(ResKnifeUpgradeMessage), value); }
		remove { RemoveEvent(typeof(ResKnifeUpgradeMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResLevelInfosMessage {
		add { AddEvent(typeof(ResLevelInfosMessage), value); }
		remove { RemoveEvent(typeof(ResLevelInfosMessage), value); }
	}

	/// <summary>
	/// An anonymous handler can only be removed by passing back the same delegate, because a second
	/// lambda with the same body is a different method.
	/// </summary>
	public event MessageEvent.MessageDelegate OnResLoginResultMessage {
		add { AddEvent(typeof(ResLoginResultMessage), value); }
		remove { RemoveEvent(typeof(ResLoginResultMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResMailListMessage {
		add { AddEvent(typeof(ResMailListMessage), value); }
		remove { RemoveEvent(typeof(ResMailListMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResLoginRewardInfoMessage {
		add { AddEvent(typeof(ResLoginRewardInfoMessage), value); }
		remove { RemoveEvent(typeof(ResLoginRewardInfoMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResLoginRewardMessage {
		add { AddEvent(typeof(ResLoginRewardMessage), value); }
		remove { RemoveEvent(typeof(ResLoginRewardMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResLotteryInfoMessage {
		add { AddEvent(typeof(ResLotteryInfoMessage), value); }
		remove { RemoveEvent(typeof(ResLotteryInfoMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResLotteryRewardMessage {
		add { AddEvent(typeof(ResLotteryRewardMessage), value); }
		remove { RemoveEvent(typeof(ResLotteryRewardMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResMemoryRoadInfoMessage {
		add { AddEvent(typeof(ResMemoryRoadInfoMessage), value); }
		remove { RemoveEvent(typeof(ResMemoryRoadInfoMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResMillionStoreInfoMessage {
		add { AddEvent(typeof(ResMillionStoreInfoMessage), value); }
		remove { RemoveEvent(typeof(ResMillionStoreInfoMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResMopSoulTrialMessage {
		add { AddEvent(typeof(ResMopSoulTrialMessage), value); }
		remove { RemoveEvent(typeof(ResMopSoulTrialMessage), value); }
	}

	/// <summary>
	/// A handler attached to several events is stored once per key, so removing it from one event
	/// leaves it on the others.
	/// </summary>
	public event MessageEvent.MessageDelegate OnResNuclearFusionMessage {
		add { AddEvent(typeof(ResNuclearFusionMessage), value); }
		remove { RemoveEvent(typeof(ResNuclearFusionMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResPlayerFightingRankDataMessage {
		add { AddEvent(typeof(ResPlayerFightingRankDataMessage), value); }
		remove { RemoveEvent(typeof(ResPlayerFightingRankDataMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResPlayerLevelRankDataMessage {
		add { AddEvent(typeof(ResPlayerLevelRankDataMessage), value); }
		remove { RemoveEvent(typeof(ResPlayerLevelRankDataMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResPlayerRankPointMessage {
		add { AddEvent(typeof(ResPlayerRankPointMessage), value); }
		remove { RemoveEvent(typeof(ResPlayerRankPointMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResPlayerSettingMessage {
		add { AddEvent(typeof(ResPlayerSettingMessage), value); }
		remove { RemoveEvent(typeof(ResPlayerSettingMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResPlayerBaseInfoMessage {
		add { AddEvent(typeof(ResPlayerBaseInfoMessage), value); }
		remove { RemoveEvent(typeof(ResPlayerBaseInfoMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResPlayerAttributeChangeMessage {
		add { AddEvent(typeof(ResPlayerAttributeChangeMessage), value); }
		remove { RemoveEvent(typeof(ResPlayerAttributeChangeMessage), value); }
	}

	/// <summary>
	/// An object whose handler stays subscribed remains referenced by this Protocol through the
	/// stored delegate.
	/// </summary>
	public event MessageEvent.MessageDelegate OnResPlayerSyncMessage {
		add { AddEvent(typeof(ResPlayerSyncMessage), value); }
		remove { RemoveEvent(typeof(ResPlayerSyncMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResPopExchangeInfoListMessage {
		add { AddEvent(typeof(ResPopExchangeInfoListMessage), value); }
		remove { RemoveEvent(typeof(ResPopExchangeInfoListMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResPopExchangeMessage {
		add { AddEvent(typeof(ResPopExchangeMessage), value); }
		remove { RemoveEvent(typeof(ResPopExchangeMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResPopInfoMessage {
		add { AddEvent(typeof(ResPopInfoMessage), value); }
		remove { RemoveEvent(typeof(ResPopInfoMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResPvpChallengeMessage {
		add { AddEvent(typeof(ResPvpChallengeMessage), value); }
		remove { RemoveEvent(typeof(ResPvpChallengeMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResPvpFinishMessage {
		add { AddEvent(typeof(ResPvpFinishMessage), value); }
		remove { RemoveEvent(typeof(ResPvpFinishMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResPvpInfoMessage {
		add { AddEvent(typeof(ResPvpInfoMessage), value); }
		remove { RemoveEvent(typeof(ResPvpInfoMessage), value); }
	}

	/// <summary>
	/// One handler may subscribe to several types and tell them apart by checking the argument's
	/// GetType().
	/// </summary>
	public event MessageEvent.MessageDelegate OnResRankPlayerInfoMessage {
		add { AddEvent(typeof(ResRankPlayerInfoMessage), value); }
		remove { RemoveEvent(typeof(ResRankPlayerInfoMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResRankRewardMessage {
		add { AddEvent(typeof(ResRankRewardMessage), value); }
		remove { RemoveEvent(typeof(ResRankRewardMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResReadMailMessage {
		add { AddEvent(typeof(ResReadMailMessage), value); }
		remove { RemoveEvent(typeof(ResReadMailMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResReceiveVipGiftMessage {
		add { AddEvent(typeof(ResReceiveVipGiftMessage), value); }
		remove { RemoveEvent(typeof(ResReceiveVipGiftMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResPurchaseCommodityMessage {
		add { AddEvent(typeof(ResPurchaseCommodityMessage), value); }
		remove { RemoveEvent(typeof(ResPurchaseCommodityMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResRechargeInfoMessage {
		add { AddEvent(typeof(ResRechargeInfoMessage), value); }
		remove { RemoveEvent(typeof(ResRechargeInfoMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResRechargeRankListMessage {
		add { AddEvent(typeof(ResRechargeRankListMessage), value); }
		remove { RemoveEvent(typeof(ResRechargeRankListMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResRefreshDailyMissionMessage {
		add { AddEvent(typeof(ResRefreshDailyMissionMessage), value); }
		remove { RemoveEvent(typeof(ResRefreshDailyMissionMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResRelationshipPlayerInfoChangeMessage {
		add { AddEvent(typeof(ResRelationshipPlayerInfoChangeMessage), value); }
		remove { RemoveEvent(typeof(ResRelationshipPlayerInfoChangeMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResRelationshipPlayerListMessage {
		add { AddEvent(typeof(ResRelationshipPlayerListMessage), value); }
		remove { RemoveEvent(typeof(ResRelationshipPlayerListMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResRelationshipPlayerNoticeMessage {
		add { AddEvent(typeof(ResRelationshipPlayerNoticeMessage), value); }
		remove { RemoveEvent(typeof(ResRelationshipPlayerNoticeMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResRemoveRelationshipPlayerMessage {
		add { AddEvent(typeof(ResRemoveRelationshipPlayerMessage), value); }
		remove { RemoveEvent(typeof(ResRemoveRelationshipPlayerMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResResetSigninMessage {
		add { AddEvent(typeof(ResResetSigninMessage), value); }
		remove { RemoveEvent(typeof(ResResetSigninMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResResourceUpdateRewardInitMessage {
		add { AddEvent(typeof(ResResourceUpdateRewardInitMessage), value); }
		remove { RemoveEvent(typeof(ResResourceUpdateRewardInitMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResRetrieveInfoMessage {
		add { AddEvent(typeof(ResRetrieveInfoMessage), value); }
		remove { RemoveEvent(typeof(ResRetrieveInfoMessage), value); }
	}

	/// <summary>
	/// Custom accessors leave no backing delegate, so these events cannot be raised by name;
	/// messages reach handlers only through DispatchMessage.
	/// </summary>
	public event MessageEvent.MessageDelegate OnResRewardResultMessage {
		add { AddEvent(typeof(ResRewardResultMessage), value); }
		remove { RemoveEvent(typeof(ResRewardResultMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResSendGangMessage {
		add { AddEvent(typeof(ResSendGangMessage), value); }
		remove { RemoveEvent(typeof(ResSendGangMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResSendPrivateChatMessage {
		add { AddEvent(typeof(ResSendPrivateChatMessage), value); }
		remove { RemoveEvent(typeof(ResSendPrivateChatMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResSendWorldMessage {
		add { AddEvent(typeof(ResSendWorldMessage), value); }
		remove { RemoveEvent(typeof(ResSendWorldMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResServerAnnouncementsMessage {
		add { AddEvent(typeof(ResServerAnnouncementsMessage), value); }
		remove { RemoveEvent(typeof(ResServerAnnouncementsMessage), value); }
	}

	/// <summary>
	/// Delivery depends only on the runtime type, not on whether CreateMessage knows this type's
	/// id.
	/// </summary>
	public event MessageEvent.MessageDelegate OnResServerInfoMessage {
		add { AddEvent(typeof(ResServerInfoMessage), value); }
		remove { RemoveEvent(typeof(ResServerInfoMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResShopBaseInfoMessage {
		add { AddEvent(typeof(ResShopBaseInfoMessage), value); }
		remove { RemoveEvent(typeof(ResShopBaseInfoMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResShopBuyMessage {
		add { AddEvent(typeof(ResShopBuyMessage), value); }
		remove { RemoveEvent(typeof(ResShopBuyMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResShopInfoMessage {
		add { AddEvent(typeof(ResShopInfoMessage), value); }
		remove { RemoveEvent(typeof(ResShopInfoMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResShopPuyuanTimesMessage {
		add { AddEvent(typeof(ResShopPuyuanTimesMessage), value); }
		remove { RemoveEvent(typeof(ResShopPuyuanTimesMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResSigninInfoMessage {
		add { AddEvent(typeof(ResSigninInfoMessage), value); }
		remove { RemoveEvent(typeof(ResSigninInfoMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResSigninMessage {
		add { AddEvent(typeof(ResSigninMessage), value); }
		remove { RemoveEvent(typeof(ResSigninMessage), value); }
	}

	/// <summary>
	/// Adding a null handler stores a null entry for a new type and otherwise changes nothing.
	/// </summary>
	public event MessageEvent.MessageDelegate OnResSilenceMessage {
		add { AddEvent(typeof(ResSilenceMessage), value); }
		remove { RemoveEvent(typeof(ResSilenceMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResSkillAssistSkillMessage {
		add { AddEvent(typeof(ResSkillAssistSkillMessage), value); }
		remove { RemoveEvent(typeof(ResSkillAssistSkillMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResSkillPointMessage {
		add { AddEvent(typeof(ResSkillPointMessage), value); }
		remove { RemoveEvent(typeof(ResSkillPointMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResSoulAbilityMessage {
		add { AddEvent(typeof(ResSoulAbilityMessage), value); }
		remove { RemoveEvent(typeof(ResSoulAbilityMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResSoulCollaterNumMessage {
		add { AddEvent(typeof(ResSoulCollaterNumMessage), value); }
		remove { RemoveEvent(typeof(ResSoulCollaterNumMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResSoulCollateralsInfoMessage {
		add { AddEvent(typeof(ResSoulCollateralsInfoMessage), value); }
		remove { RemoveEvent(typeof(ResSoulCollateralsInfoMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResSoulCollateralsSearchMessage {
		add { AddEvent(typeof(ResSoulCollateralsSearchMessage), value); }
		remove { RemoveEvent(typeof(ResSoulCollateralsSearchMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResSoulCollateralsUpMessage {
		add { AddEvent(typeof(ResSoulCollateralsUpMessage), value); }
		remove { RemoveEvent(typeof(ResSoulCollateralsUpMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResSoulPressInfoMessage {
		add { AddEvent(typeof(ResSoulPressInfoMessage), value); }
		remove { RemoveEvent(typeof(ResSoulPressInfoMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResSoulPressUpgradeMessage {
		add { AddEvent(typeof(ResSoulPressUpgradeMessage), value); }
		remove { RemoveEvent(typeof(ResSoulPressUpgradeMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResSoulTrialHpMessage {
		add { AddEvent(typeof(ResSoulTrialHpMessage), value); }
		remove { RemoveEvent(typeof(ResSoulTrialHpMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResSoulTrialInfoMessage {
		add { AddEvent(typeof(ResSoulTrialInfoMessage), value); }
		remove { RemoveEvent(typeof(ResSoulTrialInfoMessage), value); }
	}

	/// <summary>
	/// The handler list is keyed by the type named in typeof; the event's own name plays no part in
	/// dispatch.
	/// </summary>
	public event MessageEvent.MessageDelegate OnResSoulTrialOppenentMessage {
		add { AddEvent(typeof(ResSoulTrialOppenentMessage), value); }
		remove { RemoveEvent(typeof(ResSoulTrialOppenentMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResSpecialShopInfoMessage {
		add { AddEvent(typeof(ResSpecialShopInfoMessage), value); }
		remove { RemoveEvent(typeof(ResSpecialShopInfoMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResSpringInfoMessage {
		add { AddEvent(typeof(ResSpringInfoMessage), value); }
		remove { RemoveEvent(typeof(ResSpringInfoMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResStartSoulTrialMessage {
		add { AddEvent(typeof(ResStartSoulTrialMessage), value); }
		remove { RemoveEvent(typeof(ResStartSoulTrialMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResSwapResultMessage {
		add { AddEvent(typeof(ResSwapResultMessage), value); }
		remove { RemoveEvent(typeof(ResSwapResultMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResSyncRechargeRankMessage {
		add { AddEvent(typeof(ResSyncRechargeRankMessage), value); }
		remove { RemoveEvent(typeof(ResSyncRechargeRankMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResTopArenaChallengeMessage {
		add { AddEvent(typeof(ResTopArenaChallengeMessage), value); }
		remove { RemoveEvent(typeof(ResTopArenaChallengeMessage), value); }
	}

	/// <summary>
	/// With no handler registered, a dispatched message of this type is dropped without any
	/// warning.
	/// </summary>
	public event MessageEvent.MessageDelegate OnResTopArenaInfoMessage {
		add { AddEvent(typeof(ResTopArenaInfoMessage), value); }
		remove { RemoveEvent(typeof(ResTopArenaInfoMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResTopArenaRankMessage {
		add { AddEvent(typeof(ResTopArenaRankMessage), value); }
		remove { RemoveEvent(typeof(ResTopArenaRankMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResUnlimitInfoMessage {
		add { AddEvent(typeof(ResUnlimitInfoMessage), value); }
		remove { RemoveEvent(typeof(ResUnlimitInfoMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResUpdateSoulTrialHpMessage {
		add { AddEvent(typeof(ResUpdateSoulTrialHpMessage), value); }
		remove { RemoveEvent(typeof(ResUpdateSoulTrialHpMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResViewPlayerInfoMessage {
		add { AddEvent(typeof(ResViewPlayerInfoMessage), value); }
		remove { RemoveEvent(typeof(ResViewPlayerInfoMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResVipWelfareInfoMessage {
		add { AddEvent(typeof(ResVipWelfareInfoMessage), value); }
		remove { RemoveEvent(typeof(ResVipWelfareInfoMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResVipInfoMessage {
		add { AddEvent(typeof(ResVipInfoMessage), value); }
		remove { RemoveEvent(typeof(ResVipInfoMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResWorldBossHPLeftMessage {
		add { AddEvent(typeof(ResWorldBossHPLeftMessage), value); }
		remove { RemoveEvent(typeof(ResWorldBossHPLeftMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResWorldBossStateMessage {
		add { AddEvent(typeof(ResWorldBossStateMessage), value); }
		remove { RemoveEvent(typeof(ResWorldBossStateMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResWorldBossEnterMessage {
		add { AddEvent(typeof(ResWorldBossEnterMessage), value); }
		remove { RemoveEvent(typeof(ResWorldBossEnterMessage), value); }
	}

	public event MessageEvent.MessageDelegate OnResWorldBossSyncPlayerMessage {
		add { AddEvent(typeof(ResWorldBossSyncPlayerMessage), value); }
		remove { RemoveEvent(typeof(ResWorldBossSyncPlayerMessage), value); }
	}

	/// <summary>
	/// AddEvent is private, so a new message type is creatable by id as soon as it subclasses
	/// Message, but outside code can subscribe to it only once an accessor pair like this one is
	/// added.
	/// </summary>
	public event MessageEvent.MessageDelegate OnResWorldBossFinishMessage {
		add { AddEvent(typeof(ResWorldBossFinishMessage), value); }
		remove { RemoveEvent(typeof(ResWorldBossFinishMessage), value); }
	}
}
