/*
 * Serializable data record for one spirit-collaterals entry. Unity's serializer stores the private
 * fields marked SerializeField, while the public properties read and write those fields directly
 * with no validation.
 */
using UnityEngine;


    [System.Serializable]
    public class SpiritCollateralsConfig
    {


        /// <summary>
        /// The underscore field names are the keys Unity saves under. Renaming one loses its stored
        /// value in existing data even if the property name stays the same.
        /// </summary>
        [SerializeField]
        private int _id;
        [SerializeField]
        private int _texture;
        [SerializeField]
        private int _ismax;


        [SerializeField]
        private ItemNeed[] _needItem;

        [SerializeField]
        private CharacterAttributesMin  _attributes;
        [SerializeField]
        private string _spiritCollateralsSkill1;
        [SerializeField]
        private string _spiritCollateralsSkill2;
        [SerializeField]
        private int _resourceId;

        [SerializeField]
        private int[] _buffID;


        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public int Texture
        {
            get { return _texture; }
            set { _texture = value; }
        }


        public int Ismax
        {
            get { return _ismax; }
            set { _ismax = value; }
        }


        /// <summary>
        /// Returns the stored array itself, not a copy, so changing an element through this
        /// property changes the record. The value is null when nothing was ever assigned.
        /// </summary>
        public ItemNeed[] NeedItem
        {
            get { return _needItem; }
            set { _needItem = value; }
        }

        public CharacterAttributesMin Attributes
        {
            get { return _attributes; }
            set { _attributes = value; }
        }

        public string SpiritCollateralsSkill1
        {
            get { return _spiritCollateralsSkill1; }
            set { _spiritCollateralsSkill1 = value; }
        }

        public string SpiritCollateralsSkill2
        {
            get { return _spiritCollateralsSkill2; }
            set { _spiritCollateralsSkill2 = value; }
        }


        public int ResourceId
        {
            get { return _resourceId; }
            set { _resourceId = value; }
        }

        /// <summary>
        /// Like NeedItem, this hands out the stored array by reference, so edits to its elements
        /// persist in this record.
        /// </summary>
        public int[] BuffID
        {
            get { return _buffID; }
            set { _buffID = value; }
        }
    }
