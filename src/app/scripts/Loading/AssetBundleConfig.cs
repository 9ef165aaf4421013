/*
 * Holds the list of asset bundle descriptions and, after deserialization, turns it into a
 * dictionary keyed by bundle name. At the same point it decodes the stored obscured key and IV
 * bytes with ObscuredString.EncryptDecrypt into the non-serialized key and iv fields.
 * CreateDefaultInstance builds an instance at runtime through Init instead, giving it an empty
 * dictionary and 16-byte buffers.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;

public class AssetBundleConfig : ScriptableObject, ISerializationCallbackReceiver {
    public static AssetBundleConfig CreateDefaultInstance() {
        AssetBundleConfig instance = CreateInstance<AssetBundleConfig>();
        instance.Init();
        return instance;
    }

    public List<AssetBundleInfo> assetBundleList;
    public byte[] obscuredKey;
    public byte[] obscuredIv;

    [NonSerialized]
    public byte[] key;

    [NonSerialized]
    public byte[] iv;
    
    private Dictionary<string, AssetBundleInfo> _assetBundleInfoDict;

    public Dictionary<string, AssetBundleInfo> AssetBundleInfoDict {
        get {
            return _assetBundleInfoDict;
        }
    }

    public AssetBundleInfo GetAssetBundleInfo(string abName) {
        AssetBundleInfo info;
        // A missing name yields the default value of AssetBundleInfo rather than an exception.
        _assetBundleInfoDict.TryGetValue(abName, out info);
        return info;
    }

	public bool HasAssetBundleInfo(string abName) {
		return _assetBundleInfoDict.ContainsKey(abName);
	}

    #region  ISerializationCallbackReceiver
    public void OnAfterDeserialize() {
        _assetBundleInfoDict = new Dictionary<string, AssetBundleInfo>();
        // Dictionary.Add throws on a repeated bundle name, so names in the list must be unique;
        // afterwards the list is dropped and only the dictionary is used.
        for (int index = 0; index < assetBundleList.Count; index++) {
            AssetBundleInfo info = assetBundleList[index];
            _assetBundleInfoDict.Add(info.name, info);
        }

        assetBundleList = null;
        key = ObscuredString.EncryptDecrypt(obscuredKey, string.Empty);
        iv = ObscuredString.EncryptDecrypt(obscuredIv, string.Empty);
    }

    public void OnBeforeSerialize() {
    }
    #endregion

    public void Init() {
        assetBundleList = null;
        _assetBundleInfoDict = new Dictionary<string, AssetBundleInfo>();
        obscuredKey = new byte[16];
        obscuredIv = new byte[16];
        key = new byte[16];
        iv = new byte[16];
    }
}
