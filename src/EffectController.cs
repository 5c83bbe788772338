/*
 * Plays a Spine skeleton effect that global DelegetManager events steer by a (buff ID, index)
 * pair. CreateEffect must run first to set that pair and the sorting order; after that,
 * PlayEffect, AddEffect, StopAddEffect and DestroyEffect act only when the broadcast pair matches.
 * An effect created with buff ID 0 is a one-shot that reports completion and destroys itself when
 * its animation ends. Other effects live until a stop or destroy event names them.
 */
using UnityEngine;
using Spine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class EffectController : MonoBehaviour
{
		public SkeletonAnimation m_EffectAnimation;
		private int _BuffID = 0;//过滤用的不同数值(技能ID 或 Buff的ID)
		private int _Index;
		private Renderer _render;

		void Awake ()
		{
				// Every handler added here is removed in OnDestroy, so the singleton keeps no
				// delegate pointing at a destroyed effect.
				Singleton<DelegetManager>.Instance.StopEffect += DestroyEffect;
				Singleton<DelegetManager>.Instance.PlayEffect += PlayEffect;
				Singleton<DelegetManager>.Instance.AddEffect += AddEffect;
				Singleton<DelegetManager>.Instance.StopAddEffect += StopAddEffect;
				_render = m_EffectAnimation.gameObject.GetComponent<Renderer> ();
		}

		void OnDestroy ()
		{
				Singleton<DelegetManager>.Instance.StopEffect -= DestroyEffect;
				Singleton<DelegetManager>.Instance.PlayEffect -= PlayEffect;
				Singleton<DelegetManager>.Instance.AddEffect -= AddEffect;
				Singleton<DelegetManager>.Instance.StopAddEffect -= StopAddEffect;
				m_EffectAnimation = null;
		}

		/// <summary>
		/// 创建一次性Effect
		/// </summary>
		/// <param name="buffID">Buff I.</param>
		/// <param name="name">Name.</param>
		public void CreateEffect (int buffID, int index, string name, bool flag, int orderNumber)
		{
				_BuffID = buffID;
				_Index = index;
				// Buff ID 0 plays once on track 0 with a completion hook; other IDs loop as flag
				// says and have no hook.
				if (buffID == 0) {
						TrackEntry entry = m_EffectAnimation.state.SetAnimation (0, name, false);
						entry.Complete += EffectComplete;
				} else {
						m_EffectAnimation.state.SetAnimation (0, name, flag);
				}
				//更换Order解决技能重叠时，需要同时播放方块图片和打击效果的问题
				_render.sortingOrder = orderNumber;
		}

		/// <summary>
		/// 播放Idle效果
		/// </summary>
		/// <param name="buffID">Buff I.</param>
		/// <param name="name">Name.</param>
		/// <param name="flag">If set to <c>true</c> flag.</param>
		private void PlayEffect (int buffID, int index, string name, bool flag)
		{
				if (_BuffID == buffID && _Index == index) {
						m_EffectAnimation.state.SetAnimation (0, name, flag);
				}
		}

		/// <summary>
		/// :播放循环特效
		/// </summary>
		/// <param name="buffID">Buff I.</param>
		/// <param name="name">Name.</param>
		private void AddEffect (int buffID, int index, string name, bool flag)
		{
				if (_BuffID == buffID && _Index == index) {
						// Queues on track 1 after whatever is already there, with no delay,
						// leaving the track 0 animation running.
						m_EffectAnimation.state.AddAnimation (1, name, flag, 0);
				}
		}
		
		/// <summary>
		/// 停止循环播放Buff特效
		/// </summary>
		private void StopAddEffect (int buffID, int index, string name)
		{
				if (_BuffID == buffID && _Index == index) {
						// Replaces the track 1 loop with a one-shot ending; when it finishes, the
						// whole effect object is destroyed.
						TrackEntry entry = m_EffectAnimation.state.SetAnimation (1, name, false);
						entry.Complete += EffectComplete;
				}
		}

		//播放完毕
		private void EffectComplete (Spine.AnimationState state, int trackIndex, int loop)
		{
				// Broadcasts the skeleton's current animation name to listeners before the object
				// is removed.
				DelegetManager.DoEffectComplete (m_EffectAnimation.AnimationName);
				Destroy (gameObject);
		}

		private void DestroyEffect (int buffID, int index)
		{
				if (_BuffID == buffID && _Index == index) {
						Destroy (gameObject);
				}
		}

		public void ChangeOrder (int order)
		{
				_render.sortingOrder = order;
		}
}
