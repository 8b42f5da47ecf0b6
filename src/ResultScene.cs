/*
 * Runs the result screen after either game mode. The previous scene's name and the end type stored
 * in PlayerPrefs choose which panel, labels and message are shown. The score is then placed into a
 * 20-slot best-score table kept in PlayerPrefs, with higher scores better in game 1 and fewer
 * swings better in game 2. Right or left on the PlayBand device, or the buttons, either replay the
 * previous scene or go back to the start scene; _isSceneEnd lets only the first request through.
 * Start must call initGameMode before updateResultDatas, because for game 2 it rebinds the labels
 * that updateResultDatas writes to.
 */
using System.Collections.Generic;
using UnityEngine;
using calmefen;
using calmefen.Base;
public class ResultScene : MonoBehaviour
{
    public UILabel      LabelCurrentScore = null;
    public UILabel      LabelCurrentRank = null;
    public UILabel      LabelHistory = null;
    public UILabel      LabelMaxDistance = null;
    public GameObject   PanelGame1 = null;
    public GameObject   PanelGame2 = null;
    public UIButton     ButtonAgain = null;
    public UIButton     ButtonBack = null;
    private bool        _isRefreshHistory = false;
    /// <summary>
    /// Set by the first restart or return request, so later inputs cannot start a second scene
    /// change.
    /// </summary>
    private bool        _isSceneEnd = false;
    /// <summary>
    /// Size of the best-score table; slots 0 to 19 are stored under keys formatted from the mode's
    /// rank key.
    /// </summary>
    private int         _iRankNums = 20;
    private List<GameObject> ListMessage = new List<GameObject>();

    // Use this for initialization
    void Start()
    {
        GameGlobleFunc.checkPanelGolf(GameGlobleParam.MainCameraLowClippingPlanesFar);
        // Runs first so that in game 2 the score, history and rank labels point into PanelGame2
        // before updateResultDatas writes to them.
        initGameMode();
        initMessage();
        updateResultDatas();
        GameGlobleFunc.resetGameCamera();
        // Device input is hooked up one second after the scene starts, so a move made during the
        // switch from the game scene is not taken as a menu choice.
        Invoke("delayPlayBandEvent", 1);
        LanguageManager.autoChangeLanguage();
    }

    /// <summary>
    /// Sets the event to null, which removes every subscriber, not only this scene's handler.
    /// </summary>
    void OnDestroy()
    {
        PlayBand.Device1.On4WayTriggerEventV = null;
    }

    /// <summary>
    /// Removing the handler before adding it keeps it from being subscribed twice.
    /// </summary>
    void delayPlayBandEvent()
    {
        PlayBand.Device1.On4WayTriggerEventV -= on4WayTriggerCallBack;
        PlayBand.Device1.On4WayTriggerEventV += on4WayTriggerCallBack;
    }

    /// <summary>
    /// Shows only the panel for the mode that was just played. An unknown mode leaves both panels
    /// as they were.
    /// </summary>
    void initGameMode()
        {
            string prevSceneName = PlayerPrefs.GetString(GameKeys.kPrevSceneMode);
            if(prevSceneName == SceneNames.sGame1Scene)
            {
                PanelGame1.SetActive(true);
                PanelGame2.SetActive(false);
            }
            else if(prevSceneName == SceneNames.sGame2Scene)
            {
                PanelGame1.SetActive(false);
                PanelGame2.SetActive(true);
                // These paths are looked up under PanelGame2, replacing the inspector-assigned
                // labels for this mode.
                LabelCurrentScore = PanelGame2.transform.Find("SpriteUseCount/LabelValue").GetComponent<UILabel>();
                LabelHistory = PanelGame2.transform.Find("SpriteHistory/LabelValue").GetComponent<UILabel>();
                LabelCurrentRank = PanelGame2.transform.Find("SpriteRank/LabelValue").GetComponent<UILabel>();
            }
        }

    /// <summary>
    /// Collects the message objects under the active panel in sibling order and shows one chosen by
    /// the stored end type. Unknown modes log an error and fall back to the game 1 panel.
    /// </summary>
    private void initMessage() 
    {
        string prevSceneName = PlayerPrefs.GetString(GameKeys.kPrevSceneMode);
        GameObject messageParent = null;
        if (prevSceneName == SceneNames.sGame1Scene)
        {
            messageParent = GameObject.Find("PanelGame1/SpriteMessage/Message");
        }
        else if (prevSceneName == SceneNames.sGame2Scene)
        {
            messageParent = GameObject.Find("PanelGame2/SpriteMessage/Message");
        }
        else 
        {
            SceneManager.LogError("initMessage error: GameMode error");
            messageParent = GameObject.Find("PanelGame1/SpriteMessage/Message");
        }

        for (int i = 0; i < messageParent.transform.childCount; i++)
        {
            ListMessage.Add(messageParent.transform.GetChild(i).gameObject);
        }

        // The end type is stored as an int. The cases share slots: OB and HoleInOne use 0, Perfect
        // and WellDone use 1, and Fault and OneMoreTry use 2.
        GameEndType gameEndType = (GameEndType)PlayerPrefs.GetInt(GameKeys.kGameEndType);
        switch(gameEndType)
        {
            case GameEndType.OB:
            showMessage(0);
            break;

            case GameEndType.Perfect:
            showMessage(1);
            break;

            case GameEndType.Fault:
            showMessage(2);
            break;

            case GameEndType.AngleNotGood:
            showMessage(3);
            break;

            case GameEndType.Other:
            showMessage(4);
            break;

            case GameEndType.HoleInOne:
            showMessage(0);
            break;

            case GameEndType.WellDone:
            showMessage(1);
            break;

            case GameEndType.OneMoreTry:
            showMessage(2);
            break;

            default:
            SceneManager.LogError("initMessage erorr: not find correct GameEnd type!");
            break;
        }
    }

    /// <summary>
    /// Hides every message and then shows the one at index. An out-of-range index logs an error and
    /// leaves all messages as they were.
    /// </summary>
    private void showMessage(int index)
    {
        if(index < 0 || index > ListMessage.Count - 1)
        {
            SceneManager.LogError("showMessage error: out of ListMessage.Count range!");
            return;
        }

        for(int i = 0; i < ListMessage.Count; ++i)
        {
            ListMessage[i].gameObject.SetActive(false);
        }

        ListMessage[index].gameObject.SetActive(true);
    }

    /// <summary>
    /// Right replays and left returns to the start; the other directions are ignored.
    /// </summary>
    void on4WayTriggerCallBack(PlayBandDirection dir, PlayBandData data)
    {
        switch (dir)
        {
            case PlayBandDirection.Right:
            ClickRestart();
            break;

            case PlayBandDirection.Left:
            ClickReturn();
            break;

            default: break;
        }
    }

    /// <summary>
    /// Replays the scene named in kPrevSceneMode, once the Again button's click action reaches its
    /// callback.
    /// </summary>
    public void ClickRestart()
    {
        if (_isSceneEnd)
        {
            return;
        }

        // Set before the click action starts, so presses that arrive during the animation are
        // ignored.
        _isSceneEnd = true;
        var buttonObject = GameObject.Find("PanelMain/PanelScore/UIButtonAgain");
        GameGlobleFunc.runButtonClickAction(buttonObject, delegate(ActionS action) 
        {
            loadNextScene(getPrevSceneName());
            SceneManager.playAudio(gameObject, "Sounds/glf_012", false);
        });
    }

    public void ClickReturn()
    {
        if (_isSceneEnd)
        {
            return;
        }

        _isSceneEnd = true;
        var buttonObject = GameObject.Find("PanelMain/PanelScore/UIButtonBack");
        GameGlobleFunc.runButtonClickAction(buttonObject, delegate(ActionS action) 
        {
            loadNextScene(SceneNames.sStartScene);
            SceneManager.playAudio(gameObject, "Sounds/glf_012", false);
        });
    }

    /// <summary>
    /// Plays both buttons' exit animations. Once the callback passed with ButtonBackExit runs, it
    /// shows the scene-change effect and then loads the target scene asynchronously.
    /// </summary>
    private void loadNextScene(string sceneName)
    {
        ButtonAgain.GetComponent<Animator>().Play("ButtonAgainExit");
        SceneManager.runAnimator(ButtonBack.gameObject, delegate(Animator anim) 
        {
            GameGlobleFunc.showSceneChangeAction(()=>{
                SceneManager.loadSceneAsync(sceneName);
            });
            }, "ButtonBackExit");
    }

    private string getPrevSceneName()
    {
        string prevSceneName = PlayerPrefs.GetString(GameKeys.kPrevSceneMode);
        return prevSceneName;
    }

    /// <summary>
    /// Reads this run's score, finds its rank in the mode's 20-slot table, inserts it, and fills
    /// the score, rank, best and game 1 distance labels.
    /// </summary>
    private void updateResultDatas()
        {
        string sFormat = string.Empty;
        string sHistoryKeys = string.Empty;
        // The default is used when no swing count is saved: 0 in game 1 and 999 in game 2, so a
        // missing game 2 result ranks as poorly as possible.
        int iDefaultSwingCount = 0;

        string prevSceneName = PlayerPrefs.GetString(GameKeys.kPrevSceneMode);
        if (prevSceneName == SceneNames.sGame1Scene)
        {
            iDefaultSwingCount = 0;
            sHistoryKeys = GameKeys.kFormatRank1;
        }
        else if (prevSceneName == SceneNames.sGame2Scene)
        {
            iDefaultSwingCount = 999;
            sHistoryKeys = GameKeys.kFormatRank2;
        }

        int iCurrentSwingCount = PlayerPrefs.GetInt(GameKeys.kSwingCount, iDefaultSwingCount);
        LabelCurrentScore.text = iCurrentSwingCount.ToString();
        int iCurrentScore = 0;
        // Game 2 ranks by swing count, where lower is better. Game 1 ranks by the stored score,
        // where higher is better.
        if (prevSceneName == SceneNames.sGame2Scene)
        {
            iCurrentScore = iCurrentSwingCount;
        }
        else
        {
            iCurrentScore = PlayerPrefs.GetInt(GameKeys.kCurrentScore);
        }

        // Rank
        int iCurrentRank = -1;
        // Goes from slot 19 down to slot 0 and overwrites the rank at each slot that is empty or
        // that the score ties or beats, so the smallest such slot wins. With game 1 slots 100, 80
        // and 60 and a score of 70, the rank stops at 2.
        for (int i = _iRankNums - 1; i >= 0; --i)
        {
            string sCurrentKeys = string.Format(sHistoryKeys, i);
            if (!(PlayerPrefs.HasKey(sCurrentKeys)))
            {
                iCurrentRank = i;
            }
            else
            {
                int iSave = PlayerPrefs.GetInt(sCurrentKeys);

                if (prevSceneName == SceneNames.sGame1Scene)
                {
                    if (iCurrentScore >= iSave)
                    {
                        iCurrentRank = i;
                    }
                }
                else if (prevSceneName == SceneNames.sGame2Scene)
                {
                    if (iCurrentScore <= iSave)
                    {
                        iCurrentRank = i;
                    }
                }
                else 
                {
                    SceneManager.LogError("Scene Name Error!");
                }
            }
        }

        // All 20 slots are filled and none is beaten, so the score is not stored and the shown
        // rank is 21.
        if (iCurrentRank == -1)
        {
            iCurrentRank = _iRankNums;
        }
        else
        {
            // Lower entries move down a slot; the last one drops out of the table.
            for (int i = _iRankNums - 1; i > iCurrentRank; --i)
            {
                // Copying goes from the bottom upwards, so each value is read before it is
                // overwritten. Empty slots stay empty, so in the example 60 moves to slot 3.
                string sPrevKeys = string.Format(sHistoryKeys, i - 1);
                if (PlayerPrefs.HasKey(sPrevKeys))
                {
                    PlayerPrefs.SetInt(string.Format(sHistoryKeys, i), PlayerPrefs.GetInt(sPrevKeys));
                }
            }
            // Because the comparisons include ties, the new score goes above an equal older score.
            string sCurrentKeys = string.Format(sHistoryKeys, iCurrentRank);
            PlayerPrefs.SetInt(sCurrentKeys, iCurrentScore);
        }

        // Slots are zero-based and the shown rank starts at 1, so slot 0 is shown as rank 1.
        int iShowRank = iCurrentRank + 1;
        if (iShowRank == 1)
        {
            _isRefreshHistory = true;
        }
        LabelCurrentRank.text = (iShowRank).ToString();

        // History
        int iHistory = PlayerPrefs.GetInt(string.Format(sHistoryKeys, 0));
        // Slot 0, read after the insertion, holds the best score, which may be the one just set.
        LabelHistory.text = iHistory.ToString() + sFormat;
        // Only game 1 fills the distance label, and it uses the same value as the ranked score.
        if(PlayerPrefs.GetString(GameKeys.kPrevSceneMode) == SceneNames.sGame1Scene)
        {
            LabelMaxDistance.text = iCurrentScore.ToString();
        }
    }
}
