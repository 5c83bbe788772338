/*
 * Animates a dropped reward from a monster's death spot and credits it to the player when the
 * animation ends. DropSomthing swaps the icon and hops the item sideways to the monster's height.
 * On landing, gold flies to the object named Gold and is added through AddGold, while level
 * materials and train stones go into the player's lists and the item is destroyed 0.8 s later.
 * DropGridGoldJump is a second entry that bobs the icon up and back once and then adds gold. Both
 * entries store the amount in _Price, which the gold callbacks read only when their tweens finish.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class DropItemController : MonoBehaviour
{
		public AudioClip m_ItemClip;
		public AudioClip m_GoldClip;
		public Image m_DropIcon;
		public Sprite[] m_Sp;
	
		/// <summary>
		/// Read later inside tween callbacks; a value of zero or below credits no gold but the item
		/// is still destroyed.
		/// </summary>
		private int _Price;

		void OnEnable ()
		{
		}


		/// <summary>
		/// 掉落东西
		/// </summary>
		/// <param name="price">金币或宝石数量</param>
		/// <param name="dropType">掉落类型</param>
		/// <param name="monsterY">怪物死亡位置</param>
		/// <param name="itemID">道具ID</param>
		public void DropSomthing (int price, ItemTypes dropType, float monsterY, int itemID)
		{
				_Price = price;
				string iconName = DataManager.ItemDB.GetDataByNameByID<string> (itemID, "ItemIcon");
				ChangeImage (iconName);

				// Random.Range with ints excludes the upper bound, so 1..50 keeps the item moving
				// right and 51..99 sends it left.
				int xFlag = 1;
				int xRandom = Random.Range (1, 100);
				if (xRandom > 50) {
						xFlag = -1;
				}

				int xValue = Random.Range (40, 60);
				int yValue = Random.Range (40, 60);
				// Gives 1 or 2 hops, since the int upper bound 3 is excluded.
				int jumpCount = Random.Range (1, 3);
				float startY = transform.localPosition.y;
				// The end point is the monster's height plus a random 40..59 sideways; the hop rises
				// a random 40..59 above the path.
				Sequence mySequence = transform.DOLocalJump (transform.localPosition + new Vector3 (xValue * xFlag, monsterY - startY, 0), yValue, jumpCount, 0.5f);
				// Only gold spins, turning about its Y axis in an endless 0.4 s loop while it
				// hops.
				if (dropType == ItemTypes.IT_Gold) {
						m_DropIcon.transform.DOLocalRotate (new Vector3 (0, 180, 0), 0.4f).SetLoops (-1);
				}
		
				mySequence.OnComplete (() => {

						// Drop types other than these three match no case, so such an item stays
						// where it landed.
						switch (dropType) {

						case ItemTypes.IT_Gold:
								SingletonMonoBehaviour<AudioManager>.Instance.PlaySound (m_GoldClip);
								DropGold ();
								break;
		
						case ItemTypes.IT_LevelMaterial:
								SingletonMonoBehaviour<AudioManager>.Instance.PlaySound (m_ItemClip);
								Singleton<PlayerManager>.Instance.AddLevelMaterialList (itemID, price);
								StartCoroutine (Utils.DelayFunction (0.8f, delegate() {
										Destroy (gameObject);
								}));
								break;
		
						case ItemTypes.IT_TrainStone:
								SingletonMonoBehaviour<AudioManager>.Instance.PlaySound (m_ItemClip);
								Singleton<PlayerManager>.Instance.AddTrainStoneList (itemID, price);
								StartCoroutine (Utils.DelayFunction (0.8f, delegate() {
										Destroy (gameObject);
								}));
								break;
		
						}
				});
		}


		//怪物死亡，掉落金币
		private void DropGold ()
		{
				// After a 0.5 s pause the coin moves in world space to the object named Gold over
				// 0.8 s, and only then is the gold added and the item removed.
				StartCoroutine (Utils.DelayFunction (0.5f, delegate() {
						GameObject obj = GameObject.Find ("Gold");
						Vector3 target = obj.transform.position;
						Tweener tween = transform.DOMove (target, 0.8f);
						tween.SetEase (Ease.Linear);
						tween.OnComplete (delegate() {
								if (_Price > 0) {
										Singleton<PlayerManager>.Instance.AddGold (_Price);
								}
								Destroy (gameObject);
						});
				}));
		}


		//更换图片
		private void ChangeImage (string name)
		{
				// The first sprite in m_Sp whose name matches is used; if the icon already shows
				// that name, or nothing matches, the current sprite stays.
				for (int i = 0; i < m_Sp.Length; i++) {
						Sprite sp = m_Sp [i];
						if (sp.name == name && m_DropIcon.sprite.name != name) {
								m_DropIcon.sprite = sp;
								break;
						}
				}
		}


		public void DropGridGoldJump (int price, int itemID, int iconSize)
		{
				_Price = price;
				string iconName = DataManager.ItemDB.GetDataByNameByID<string> (itemID, "ItemIcon");
				ChangeImage (iconName);
				m_DropIcon.rectTransform.sizeDelta = new Vector2 (iconSize, iconSize);
				// Yoyo with 2 loops rises 50 units in 0.2 s and comes back, so gold is credited
				// after 0.4 s.
				Tweener tween = transform.DOLocalMove (transform.localPosition + new Vector3 (0, 50f, 0), 0.2f).SetLoops (2, LoopType.Yoyo);
				tween.SetEase (Ease.Linear);
				tween.OnComplete (() => {
						if (_Price > 0) {
								Singleton<PlayerManager>.Instance.AddGold (_Price);
						}
						Destroy (gameObject);
				});
		}
	
}
