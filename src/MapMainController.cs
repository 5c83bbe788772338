/*
 * Sets up the map scene. It plays the map music, starts ranking updates if a RankingDataUpdate
 * sits on the same object, and decides how the top and bottom bars appear. Before m_IsBegin is
 * set, the bars slide in once guide step 4 is passed. The tween's completion sets
 * GlobalVariableManager.m_IsBegin and raises the same map and marker refresh events that later
 * loads raise immediately. It also adds an enter-battle panel each time DelegetManager raises
 * OpenBattle.
 */
using UnityEngine;
using DG.Tweening;

public class MapMainController : MonoBehaviour
{
    public GameObject m_EnterBattlePrefab;
    public GameObject m_EnterBattleParent;
    public GameObject m_Top;
    private RectTransform m_TopRect;
    public GameObject m_Bottom;
    private RectTransform m_BottomRect;
    private AudioSource _BgMusicSource;
    private AudioClip _BgMusic;

    void Awake()
    {
        m_TopRect = m_Top.transform as RectTransform;
        m_BottomRect = m_Bottom.transform as RectTransform;

        // Subscribed in Awake and removed in OnDestroy, so these handlers stay attached even while
        // the object is inactive.
        Singleton<DelegetManager>.Instance.OpenBattle += OpenEnterBattle;
        Singleton<DelegetManager>.Instance.ShowMapTopDown += HandleShowMapTopDown;
    }

    void OnDestroy()
    {
        Singleton<DelegetManager>.Instance.OpenBattle -= OpenEnterBattle;
        Singleton<DelegetManager>.Instance.ShowMapTopDown -= HandleShowMapTopDown;
    }

    void Start()
    {
        PlayMusic("MapMusic");

        RankingDataUpdate rd = this.gameObject.GetComponent<RankingDataUpdate>();
        if (rd != null)
        {
            rd.StartDataUpdate();
        }

        if (Singleton<GlobalVariableManager>.Instance.m_IsBegin)
        {
            // Once m_IsBegin is set, later loads skip the slide and place both bars directly at
            // anchored position zero.
            m_TopRect.anchoredPosition = Vector3.zero;
            m_BottomRect.anchoredPosition = Vector3.zero;

            DelegetManager.DoEnterMapScene();
            DelegetManager.DoRefreshTaskNew();
            DelegetManager.DoRefreshAchievementNew();
            DelegetManager.DoRefreshMarketNew();
        }
        else
        {
            // Before guide step 4 only EnterMapScene is raised. The slide can still be started
            // later through the ShowMapTopDown event.
            if (Singleton<PlayerManager>.Instance.IsPassGuideID(4))
            {
                HandleShowMapTopDown();
            }
            else
            {
                DelegetManager.DoEnterMapScene();
            }
        }
    }

    void HandleShowMapTopDown()
    {
        var seq = DOTween.Sequence();
        // Both moves start at time 0, last 0.5 s and are relative to the current local position:
        // the top moves 300 units down and the bottom 200 up.
        seq.Insert(0, m_Top.transform.DOLocalMoveY(-300f, 0.5f).SetEase(Ease.Linear).SetRelative(true));
        seq.Insert(0, m_Bottom.transform.DOLocalMoveY(200f, 0.5f).SetEase(Ease.Linear).SetRelative(true));
        seq.OnComplete(() =>
        {
            DelegetManager.DoOpenAutoFight();
            // Set inside OnComplete, so the immediate path in Start is taken only after the slide
            // has finished once.
            Singleton<GlobalVariableManager>.Instance.m_IsBegin = true;
            DelegetManager.DoRefreshMap();

            DelegetManager.DoEnterMapScene();
            DelegetManager.DoRefreshTaskNew();
            DelegetManager.DoRefreshAchievementNew();
            DelegetManager.DoRefreshMarketNew();
        });
    }

    /// <summary>
    /// Loads Music/&lt;name&gt; from Resources and plays it through AudioManager. A repeat call
    /// with the same clip name does nothing. A different name stops the recorded source, unloads
    /// its clip, then loads and plays the new one.
    /// </summary>
    void PlayMusic(string bgMusic)
    {
        if (string.IsNullOrEmpty(bgMusic))
            return;

        if (_BgMusic == null)
        {
            _BgMusic = Resources.Load(string.Format("Music/{0}", bgMusic)) as AudioClip;
            _BgMusicSource = SingletonMonoBehaviour<AudioManager>.Instance.PlayMusic(_BgMusic);
        }
        else
        {
            if (_BgMusic.name != bgMusic)
            {
                if (_BgMusicSource != null)
                {
                    SingletonMonoBehaviour<AudioManager>.Instance.StopSound(_BgMusicSource);
                    // The old clip is unloaded only when a source was recorded for it.
                    Resources.UnloadAsset(_BgMusic);
                }

                _BgMusic = Resources.Load(string.Format("Music/{0}", bgMusic)) as AudioClip;
                _BgMusicSource = SingletonMonoBehaviour<AudioManager>.Instance.PlayMusic(_BgMusic);
            }
        }
    }

    private void OpenEnterBattle(int mapId)
    {
        // Creates a fresh enter-battle panel under m_EnterBattleParent and hands it the map ID
        // from the event.
        GameObject go = Utils.CreatePrefab(m_EnterBattlePrefab, m_EnterBattleParent.transform);
        EnterBattleController controller = go.GetComponent<EnterBattleController>();
        controller.SetData(mapId);
    }
}
