/*
 * Plays a frame animation on a UI Image by swapping its overrideSprite at m_FPS frames per second.
 * Update advances one frame whenever enough time has built up, and the public methods switch the
 * shared _Loop flag and reset _Index and _Delta; in once mode the object is hidden or destroyed
 * after the last frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 帧动画
/// </summary>
[RequireComponent(typeof(Image))]
public class FrameAnimation:MonoBehaviour
{
		public int m_FPS = 15;//每秒帧数
		public List<Sprite> m_SpriteList = new List<Sprite>();

		/// <summary>
		/// 是否在激活后自动播放
		/// </summary>
		public bool
				m_PlayOnAwake = true;
		/// <summary>
		/// 是否只播放1次
		/// </summary>
		public bool
				m_Once;
		/// <summary>
		/// 播放完毕后自动消失
		/// </summary>
		public bool
				m_AutoDestroy;

		private bool
				_Loop;
		private Image
				_Image;
		private float
				_Delta;
		private int
				_Index;
		private int
				_Max;
		
		void Awake ()
		{
				if (m_PlayOnAwake) {
						_Loop = true;
				}
		
				// _Max is refreshed only here and in AddSprite, so editing m_SpriteList directly
				// after Awake leaves it stale.
				_Max = m_SpriteList.Count;
		
				if (_Image == null) {
						_Image = GetComponent<Image> ();
				}
		}
		
		void Update ()
		{
				if (_Max > 0 && _Loop) {
						_Delta += Time.deltaTime;
						// At the default 15 FPS a frame lasts about 0.067 s; an m_FPS of 0 gives
						// infinity, so no frame ever advances.
						float _Time = 1 / (float)m_FPS;
						if (_Delta > _Time) {
								// Subtracting keeps leftover time; still, only one frame advances
								// per Update.
								_Delta -= _Time;
            
								if (_Index >= _Max) {
										_Index = 0;
								}
                SetImage(m_SpriteList [_Index]);
								_Index++;
                // With three sprites, once mode draws indices 0, 1, 2 and stops in the tick that
                // draws 2.
                if (m_Once && _Index >= _Max) {
                    _Loop = false;
                    if (m_AutoDestroy) {
                        Destroy(gameObject);
                    } else {
                        gameObject.SetActive(false);
                    }
                }
						}
				}
		}

  private void SetImage(Sprite s)
  {
    if (_Image!=null)
    {
      _Image.overrideSprite = s;
      //只有在非自动销毁状态下才会刷新尺寸
      if (!m_AutoDestroy)
      {
        _Image.SetNativeSize();
      }
    }
  }

  /// <summary>
		/// 往列表里增加动画图片，这是一个缩略版的函数
		/// </summary>
		/// <param name="s">这一帧的图片</param>
		public void AddSprite (Sprite
				s)
		{
				
				m_SpriteList.Add (s);
				
				_Max = m_SpriteList.Count;
		}
		
		/// <summary>
		/// 清空播放，将动画初始化
		/// </summary>
		public void Clear ()
		{
				_Delta = 0;
				_Index = 0;
		}
		
		/// <summary>
		/// 播放动画
		/// </summary>
		public void Play ()
		{		
				_Loop = true;			
		}
		
		/// <summary>
		/// 只播一遍
		/// </summary>
		public void PlayOnce ()
		{
				if (!gameObject.activeInHierarchy) {
						gameObject.SetActive (true);
				}
		
				_Loop = true;
				m_Once = true;		    
		}
    
		/// <summary>
		/// 停止，将动画图片清空，清空动画播放
		/// </summary>
		public void Stop ()
		{		
				_Loop = false;
				Clear ();
				_Image.overrideSprite = null;
		}
    
		public void StopAtFirst ()
		{
				_Loop = false;
				Clear ();
				SetImage (m_SpriteList [0]);
		}
		
		public void StopAtEnd ()
		{
				_Loop = false;
				Clear ();
				// With an empty list the index is -1 and this throws.
				SetImage (m_SpriteList [_Max - 1]);
		}
}
