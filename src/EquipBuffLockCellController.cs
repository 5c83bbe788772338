/*
 * Buff row with a lock toggle and arrows comparing its quality with a second buff. SetData fills
 * the row, and LockBuff flips the lock and reports the row's index and state through DoLockBuff.
 * Global events reset it: ChangeGunBuff unlocks the row, and AllowedLockBuff decides whether an
 * unlocked row may be locked.
 */
using UnityEngine;
using UnityEngine.UI;

public class EquipBuffLockCellController : MonoBehaviour
{
		public Text m_NoBuff;
		public Image m_BuffIcon;
		public Text m_Content;
		public GameObject m_LockIcon;
		public GameObject m_UnLockIcon;
		public GameObject m_UpArrow;
		public GameObject m_DownArrow;
	
		/// <summary>
		/// Set to −1 for an empty row, which makes LockBuff ignore clicks.
		/// </summary>
		private int _BuffIndex;
		private bool _IsLock;
		private bool _IsAllowedLock = true;

		void Awake ()
		{
				Singleton<DelegetManager>.Instance.ChangeGunBuff += ChangeLock;
				Singleton<DelegetManager>.Instance.AllowedLockBuff += ChangeAllowedLock;
		}

		void OnDestroy ()
		{
				Singleton<DelegetManager>.Instance.ChangeGunBuff -= ChangeLock;
				Singleton<DelegetManager>.Instance.AllowedLockBuff -= ChangeAllowedLock;
		}
		
		public void SetData (string name, int buffID, int buffIndex, int equipBuffID)
		{
				if (buffID > 0) {
						_BuffIndex = buffIndex;
						Buffer buffer = new Buffer (buffID);
						m_BuffIcon.color = Utils.ToRGBColor (buffer.GetBuffColor ());
						m_Content.text = string.Format ("<color=#{0}>{1} ({2})</color>", buffer.GetBuffColor (), buffer.GetBuffDescript (), buffer.GetBufferQualityDescript ());
						m_NoBuff.text = string.Empty;
						// _IsLock survives SetData, so refilling a locked row keeps its lock icon.
						if (_IsLock) {
								m_LockIcon.SetActive (true);
								m_UnLockIcon.SetActive (false);
						} else {
								m_LockIcon.SetActive (false);
								m_UnLockIcon.SetActive (true);
						}
						m_UpArrow.SetActive (false);
						m_DownArrow.SetActive (false);
						if (equipBuffID > 0) {
								int commonBuffQuality = DataManager.BufferDB.GetDataByNameByID<int> (buffID, "Quality");
								int skillBuffQuality = DataManager.BufferDB.GetDataByNameByID<int> (equipBuffID, "Quality");
								// Lower quality than the equipBuffID buff shows the down arrow,
								// higher shows the up arrow, and equal shows neither.
								if (commonBuffQuality < skillBuffQuality) {
										m_UpArrow.SetActive (false);
										m_DownArrow.SetActive (true);
								} else if (commonBuffQuality > skillBuffQuality) {
										m_UpArrow.SetActive (true);
										m_DownArrow.SetActive (false);
								}
						}
				} else {
						_BuffIndex = -1;
						m_BuffIcon.color = Color.white;
						m_Content.text = string.Empty;
						m_NoBuff.text = DataManager.GetDocText (17);
						m_LockIcon.SetActive (false);
						m_UnLockIcon.SetActive (false);
						m_UpArrow.SetActive (false);
						m_DownArrow.SetActive (false);
				}
		}
		
		/// <summary>
		/// 锁定与否
		/// </summary>
		public void LockBuff ()
		{
				if (_BuffIndex >= 0) {
						if (_IsLock) {
								_IsLock = false;
								m_LockIcon.SetActive (false);
								m_UnLockIcon.SetActive (true);
						} else {
								// When locking is not allowed, a click on an unlocked row changes
								// nothing, yet (index, false) is still broadcast.
								if (_IsAllowedLock) {
										_IsLock = true;
										m_LockIcon.SetActive (true);
										m_UnLockIcon.SetActive (false);
								}
						}
						DelegetManager.DoLockBuff (_BuffIndex, _IsLock);
				}
		}
	
		//解锁所有Buff
		private void ChangeLock ()
		{
				// A gun buff change unlocks every row and allows locking again; an empty row shows
				// no lock icon.
				_IsLock = false;
				_IsAllowedLock = true;
				m_LockIcon.SetActive (false);
				m_UnLockIcon.SetActive (_BuffIndex >= 0);
		}

	
		private void ChangeAllowedLock (bool flag)
		{
				_IsAllowedLock = flag;
		}

}
