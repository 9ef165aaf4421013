/*
 * Stores spirit collateral configs keyed by Id in a dictionary, mirrored by a list that Unity can
 * serialize. LoadConfig and OnAfterDeserialize fill the dictionary, and OnBeforeSerialize rebuilds
 * the list from it. Lookups read the dictionary, while IsLast, FirstId and MaxStage read the ends
 * of the list, so they depend on its order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

    [System.Serializable]
    public class SpiritCollateralsConfigs
    {
        Dictionary<int, SpiritCollateralsConfig> _configs;

        [SerializeField]
        List<SpiritCollateralsConfig> _configList;



        public void LoadConfig(string path)
        {
            _configs = ConfigLoader.Load<int, SpiritCollateralsConfig>(path, "Id");
            // The list takes the dictionary's enumeration order.
            _configList = new List<SpiritCollateralsConfig>(_configs.Values);
        }


        /// <summary>
        /// 通过Id查找配置
        /// </summary>
        public SpiritCollateralsConfig GetConfigById(int id)
        {
            SpiritCollateralsConfig config = null;
            // An unknown id leaves config null, so null is returned.
            _configs.TryGetValue(id, out config);
            return config;
        }

        public SpiritCollateralsConfig FindConfigById(int id)
        {
            SpiritCollateralsConfig config = null;
            _configs.TryGetValue(id, out config);
            return config;
        }

        public Dictionary<int, SpiritCollateralsConfig> Configs
        {
            get { return _configs; }
        }



        public void OnAfterDeserialize()
        {
            _configs = new Dictionary<int, SpiritCollateralsConfig>();
            for (int i = 0; i < _configList.Count; ++i)
            {
                // A duplicate Id makes Add throw.
                _configs.Add(_configList[i].Id, _configList[i]);
            }
        }

        public void OnBeforeSerialize()
        {
            _configList = new List<SpiritCollateralsConfig>();
            _configList.AddRange(_configs.Values);
        }


        public bool IsLast(int id)
        {

            // An empty list throws here.
            int lId = _configList[_configList.Count - 1].Id;
            return id == lId;
        }

        public int FirstId
        {
            get
            {
                  return _configList[0].Id;
            }
        }
        public int MaxStage
        {
            get
            {          
                int id = _configList[_configList.Count - 1].Id;
                // Integer division maps an Id to its stage; for example, a last Id of 305 gives
                // stage 3.
                return id / 100;
            }
        }
    }
