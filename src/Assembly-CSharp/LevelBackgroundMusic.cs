/*
 * Keeps the level's voice ids as a list with no duplicates, added one at a time, and a single
 * guide voice id that each call replaces.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 关卡的背景音乐与语音：关卡预加载(LevelPreload)时换上这一关要用的语音播放列表和引导语音播放列表。
/// </summary>
public class LevelBackgroundMusic : Singleton<LevelBackgroundMusic>
{
	private List<int> _voicePlaylist = new List<int>();
	private int _guideVoicePlaylist;

	public void ChangeVoicePlaylist(int voiceId)
	{
		if (!_voicePlaylist.Contains(voiceId))
		{
			_voicePlaylist.Add(voiceId);
		}
	}

	public void ChangeGuideVoicePlaylist(int guideVoiceId)
	{
		_guideVoicePlaylist = guideVoiceId;
	}
}
