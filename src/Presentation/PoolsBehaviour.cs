/*
 * Central pool hub: Awake maps each pooled component type to its inspector prefab, creates one
 * batch-mode TypePoolStream for all of them and caches the id-keyed pools on the same GameObject.
 * Acquire<T> looks the prefab up by type, takes an instance from the stream and, given a parent,
 * resets its transform and layer and activates it; Return deactivates the instance and parks it
 * under this object.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using DalleMex.Pooler;
using UnityEngine;

namespace DalleMex.Presentation {
	public class PoolsBehaviour : Behaviour, IDisposable {

        /// <summary>
        /// Prefab fields set in the inspector; Awake registers each under its own component type,
        /// which Acquire&lt;T&gt; then uses as the lookup key.
        /// </summary>
        [Header ("Instances")]
        public HeroIcon HeroIconPrefabT;
        public HeroSlot HeroSlotPrefabT;
        public WeaponIcon WeaponIconPrefabT;
        public WeaponSlot WeaponSlotPrefabT;
        public ItemIcon ItemIconPrefabT;
        public ItemSlot ItemSlotPrefabT;
        public CurrencyIcon CurrencyIconPrefabT;
        public CurrencySlot CurrencySlotPrefabT;
        public ShardIcon ShardIconPrefabT;
        public ShardSlot ShardSlotPrefabT;
        public FlyingRewardBehaviour FlyingRewardPrefabT;
        public ButtonLock ButtonLockPrefabT;
        public ButtonRoundLock ButtonRoundLockPrefabT;
        public TowerButton TowerButtonT;
		public MarketItemBehaviour MarketItemPrefabT;
		public CurrencyShopItemBehaviour CurrencyShopItemBehaviourT;

		
		[Header ("Instances Fight")]
		public UnitView UnitViewPrefabT;
		public FightBackground FightBackgroundPrefabT;
        public DungeonMapStripHolderBehaviour DungeonMapStripHolderPrefabT;
        public SmallTalkBubble SmallTalkBubblePrefabT;
        public UnitBar UnitBarPrefabT;

        public BuffIcon BuffIconPrefabT;

        /// <summary>
        /// Filled in Awake by GetComponent on this GameObject rather than in the inspector; a pool
        /// not attached there stays null.
        /// </summary>
        [HideInInspector] public CatsPool CatsPool;
        [HideInInspector] public FightEffectsPool FightEffectsPool;
        [HideInInspector] public SkillViewPool SkillViewPool;
        [HideInInspector] public ProjectileViewPool ProjectileViewPool;
        [HideInInspector] public WeaponViewPool WeaponViewPool;
        [HideInInspector] public FlyingTextPool FlyingTextPool;
        [HideInInspector] public DungeonMapStripPool DungeonMapStripPool;

		private TypePoolStream _typePool;
        /// <summary>
        /// One prefab per component type; registering a type twice would make Add throw.
        /// </summary>
        private Dictionary<Type, UnityEngine.Object> _prefabsTypeDictionary;

        private void Awake() {
            _prefabsTypeDictionary = new Dictionary<Type, UnityEngine.Object>();
            _prefabsTypeDictionary.Add(typeof(HeroIcon), HeroIconPrefabT);
            _prefabsTypeDictionary.Add(typeof(HeroSlot), HeroSlotPrefabT);
            _prefabsTypeDictionary.Add(typeof(WeaponIcon), WeaponIconPrefabT);
            _prefabsTypeDictionary.Add(typeof(WeaponSlot), WeaponSlotPrefabT);
            _prefabsTypeDictionary.Add(typeof(ItemIcon), ItemIconPrefabT);
            _prefabsTypeDictionary.Add(typeof(ItemSlot), ItemSlotPrefabT);
            _prefabsTypeDictionary.Add(typeof(CurrencyIcon), CurrencyIconPrefabT);
            _prefabsTypeDictionary.Add(typeof(CurrencySlot), CurrencySlotPrefabT);
            _prefabsTypeDictionary.Add(typeof(ShardIcon), ShardIconPrefabT);
            _prefabsTypeDictionary.Add(typeof(ShardSlot), ShardSlotPrefabT);
            _prefabsTypeDictionary.Add(typeof(FlyingRewardBehaviour), FlyingRewardPrefabT);

            _prefabsTypeDictionary.Add(typeof(UnitView), UnitViewPrefabT);
            _prefabsTypeDictionary.Add(typeof(FightBackground), FightBackgroundPrefabT);
            _prefabsTypeDictionary.Add(typeof(UnitBar), UnitBarPrefabT);
            _prefabsTypeDictionary.Add(typeof(BuffIcon), BuffIconPrefabT);
            _prefabsTypeDictionary.Add(typeof(DungeonMapStripHolderBehaviour), DungeonMapStripHolderPrefabT);

            _prefabsTypeDictionary.Add(typeof(ButtonLock), ButtonLockPrefabT);
            _prefabsTypeDictionary.Add(typeof(ButtonRoundLock), ButtonRoundLockPrefabT);
            _prefabsTypeDictionary.Add(typeof(TowerButton), TowerButtonT);
            _prefabsTypeDictionary.Add(typeof(SmallTalkBubble), SmallTalkBubblePrefabT);
            _prefabsTypeDictionary.Add(typeof(MarketItemBehaviour), MarketItemPrefabT);
            _prefabsTypeDictionary.Add(typeof(CurrencyShopItemBehaviour), CurrencyShopItemBehaviourT);

            // A single stream serves every type, in PoolMode.Batch unlike the id pools'
            // PoolMode.Single.
            _typePool = new TypePoolStream(0, 5000, PoolMode.Batch);




            CatsPool = GetComponent<CatsPool>();
            FightEffectsPool = GetComponent<FightEffectsPool>();
            SkillViewPool = GetComponent<SkillViewPool>();
            ProjectileViewPool = GetComponent<ProjectileViewPool>();
            WeaponViewPool = GetComponent<WeaponViewPool>();
            FlyingTextPool = GetComponent<FlyingTextPool>();
            DungeonMapStripPool = GetComponent<DungeonMapStripPool>();
        }

        public void FillPool<T>(int value) where T : Component {
	        T prefab = _prefabsTypeDictionary[typeof(T)] as T;
        }

        public T Acquire<T>(Transform parent = null) where T : Component {
			// A type missing from the dictionary throws KeyNotFoundException; the as-cast yields
			// null if the registered prefab is not a T.
			T prefab = _prefabsTypeDictionary[typeof(T)] as T;
			T slot = _typePool.Acquire<T>( prefab );

            // Without a parent, the instance's transform, layer and active state are left as the
            // stream gives them.
            if (parent != null) {
                slot.transform.SetParent(parent);
                // Resets local rotation, position and scale so the instance sits at the parent's
                // origin wherever it was last used.
                slot.transform.localRotation = Quaternion.identity;
                slot.transform.localPosition = Vector2.zero;
                slot.transform.localScale = Vector3.one;
                slot.gameObject.SetLayer(parent.gameObject.layer);
                slot.gameObject.SetActive(true);
            }
            return slot;
        }

        public void Return<T>(T instance ) where T : Component {
			_typePool.Return<T>( instance );
            // Deactivated and parked under this object after going back to the stream, so it stays
            // hidden until acquired again with a parent.
            instance.gameObject.SetActive(false);
            instance.transform.SetParent(transform);
        }

        /// <summary>
        /// Same as Return&lt;T&gt; for callers holding only a Component, but here the instance is
        /// deactivated and reparented before it goes to the stream.
        /// </summary>
        public void Return(Component instance ) {
            instance.gameObject.SetActive(false);
            instance.transform.SetParent(transform);
            _typePool.Return<Component>( instance);
        }

		public void Dispose() {
			// Covers Dispose being called before Awake has created the stream.
			if(_typePool == null ) {
				return;
			}
			_typePool.Dispose();
		}
	}
}
