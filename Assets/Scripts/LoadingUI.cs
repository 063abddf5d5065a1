/*
 * Runs the loading screen as a small state machine. ShowLoadingUI moves it to SHOWING, which plays
 * the intro animation and picks a random photo. Once the load has reported ready and the intro
 * animation has finished, it moves to READY_ENTER, and from there a key press or the skip timer
 * moves it to ENTER. SwitchState is the only place states change, and it runs each state's entry
 * action once. Awake loads the head sprite from HeadBonus, and Start uses that and the level's
 * pass state to decide whether the prisoner and enter tip are shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingUI : MonoBehaviour
{
    public enum LoadingUIState
    {
        NONE,
        SHOWING,
        READY_ENTER,
        ENTER
    }
    public static LoadingUI instance;

    [Header("动画配置")]
    [SerializeField]
    private string _showAnimName = "ShowIntro";
    [SerializeField]
    private string _readyEnterAnimName = "ReadyEnter";
    [SerializeField]
    private string _enterAnimName = "Enter";

    [Header("UI配置")]
    [SerializeField]
    private Image _head;
    [SerializeField]
    private Image _prisoner;
    [SerializeField]
    private Image _enterTip;
    [SerializeField]
    private Image _partnerBookmarkL;
    [SerializeField]
    private Image _creatureBookmarkL;
    [SerializeField]
    private Image _collectionBookmarkL;
    [SerializeField]
    private Image _partnerBookmarkR;
    [SerializeField]
    private Image _creatureBookmarkR;
    [SerializeField]
    private Image _collectionBookmarkR;
    [SerializeField]
    private Image _photoImage;

    [Tooltip("自动进入下一关时间，为负数则不自动进入")]
    [SerializeField]
    private float skipTime = 5f;

    private bool _loadReady;
    private Animator _animator;
    private LoadingUIState _loadingState;
    private float skipTimer;

    private HeadBonus headBonus;
    private List<string> headBonusList;

    public enum NotePart
    {
        PARTNER,
        CREATURE,
        COLLECTION
    }
    private NotePart _notePart;

    [SerializeField]
    private List<Sprite> _partnerPhotoList = new List<Sprite>();
    [SerializeField]
    private List<Sprite> _creaturePhotoList = new List<Sprite>();
    [SerializeField]
    private List<Sprite> _collectionPhotoList = new List<Sprite>();
    [Header("素材配置")]
    [SerializeField]
    private Sprite _normalPartnerBookmark;
    [SerializeField]
    private Sprite _selectPartnerBookmark;
    [SerializeField]
    private Sprite _normalCreatureBookmark;
    [SerializeField]
    private Sprite _selectCreatureBookmark;
    [SerializeField]
    private Sprite _normalCollectionBookmark;
    [SerializeField]
    private Sprite _selectCollectionBookmark;

    /// <summary>
    /// Cleared by CheckShowUI. When false, READY_ENTER passes straight to ENTER without the ready
    /// animation.
    /// </summary>
    private bool showUI = true;

    private void Awake()
    {
        Init();
    }
    private void Start()
    {
        CheckShowUI();
    }

    private void Init()
    {
        InitInstance();
        InitVariable();
        InitComponent();
    }
    private void InitInstance()
    {
        instance = this;
    }
    private void InitVariable()
    {
        _animator = GetComponent<Animator>();
    }
    private void InitComponent()
    {
        headBonus = FindObjectOfType<HeadBonus>();
        Debug.Log("InitComponent");
        if(headBonus)
        {
            headBonusList = headBonus.GetBonus();
            // With no bonus entries, the head keeps the sprite set in the scene.
            if(headBonusList.Count <= 0)
            {
                Debug.Log("headBonusList.Count <= 0");
                return;
            }
            // Loads the prefab named by the first bonus entry from the Resources "Head" folder and
            // copies its SpriteRenderer sprite into the head image.
            var headObj = Resources.Load("Head/" + headBonusList[0]) as GameObject;
            Debug.Log(_head.sprite.name);
            _head.sprite = headObj.GetComponent<SpriteRenderer>().sprite;
            Debug.Log(_head.sprite.name);
        }
            
    }

    private void Update()
    {
        switch (_loadingState)
        {
            case LoadingUIState.NONE:
                break;
            case LoadingUIState.SHOWING:
                break;
            case LoadingUIState.READY_ENTER:
                ReadyEnterUpdate();
                break;
            case LoadingUIState.ENTER:
                break;
            default:
                break;
        }
    }
    private void ReadyEnterUpdate()
    {
        if (skipTime >= 0)
        {
            // The timer is checked before it is incremented. A key press in the same frame is
            // ignored by SwitchState, because the state is already ENTER.
            if (skipTimer >= skipTime)
            {
                SwitchState(LoadingUIState.ENTER);
            }
            skipTimer += Time.deltaTime;
        }
        if (Input.anyKeyDown)
        {
            SwitchState(LoadingUIState.ENTER);
        }
    }

    private void SwitchState(LoadingUIState state)
    {
        // Switching to the current state does nothing, so repeated calls do not replay an
        // animation.
        if (state == _loadingState)
        {
            return;
        }
        _loadingState = state;
        switch (_loadingState)
        {
            case LoadingUIState.NONE:
                break;
            case LoadingUIState.SHOWING:
                InitShowing();
                break;
            case LoadingUIState.READY_ENTER:
                InitReadyEnter();
                break;
            case LoadingUIState.ENTER:
                InitEnter();
                break;
            default:
                break;
        }
    }
    private void InitShowing()
    {
        _animator.Play(_showAnimName);
        SelectToShow();
    }
    private void InitReadyEnter()
    {
        // When showUI is false, the ready animation is skipped and the state moves on to ENTER at
        // once.
        if (!showUI)
        {
            SwitchState(LoadingUIState.ENTER);
            return;
        }
        _animator.Play(_readyEnterAnimName);
    }
    private void InitEnter()
    {
        _animator.Play(_enterAnimName);
    }

    public void ShowLoadingUI()
    {
        SwitchState(LoadingUIState.SHOWING);
    }

    private void CheckShowUI()
    {
        // The level-passed and headBonus checks come before headBonusList.Count, so the list,
        // which stays null when no HeadBonus was found, is never read in that case.
        if(LevelManager.GetInstance().Get_levelInformation().Get_hasPass() || !headBonus || headBonusList.Count <= 0)
        {
            showUI = false;
        }
        if (showUI)
        {
            _enterTip.gameObject.SetActive(true);
            _prisoner.gameObject.SetActive(true);
        }
        else
        {
            _enterTip.gameObject.SetActive(false);
            _prisoner.gameObject.SetActive(false);
        }
    }

    private void ShowEnterTip()
    {
        // Only acts while SHOWING, so whichever of OnLoadReady and OnShowIntroAnimEnd calls it
        // second advances the state.
        if (_loadingState == LoadingUIState.SHOWING)
        {
            SwitchState(LoadingUIState.READY_ENTER);
        }
    }

    private void EnterNextScene()
    {
        TransitionScene.GetInstance().EnterNextScene();
    }

    private void SelectToShow()
    {
        // Picks a random photo from all three lists while skipping index 0 of each. With 3
        // partner, 2 creature and 4 collection photos, the index runs 0 to 5: 0 and 1 give partner
        // 1 and 2, 2 gives creature 1, and 3 to 5 give collection 1 to 3.
        int totalCount = _partnerPhotoList.Count+ _creaturePhotoList.Count + _collectionPhotoList.Count;
        totalCount = totalCount - 3;
        int index = UnityEngine.Random.Range(0, totalCount);

        if (index < _partnerPhotoList.Count - 1)
        {
            ShowPhoto(NotePart.PARTNER, index + 1);
        }
        else if (index < _partnerPhotoList.Count + _creaturePhotoList.Count - 2)
        {
            ShowPhoto(NotePart.CREATURE, index - _partnerPhotoList.Count +  2);
        }
        else
        {
            ShowPhoto(NotePart.COLLECTION, index - _partnerPhotoList.Count - _creaturePhotoList.Count + 3);
        }
    }
    
    private void ShowPhoto(NotePart notePart,int index)
    {
        _notePart = notePart;
        ResetBookMark();
        // Bookmarks for the chosen part and the parts before it are shown on the left, with the
        // chosen one in its selected sprite. Bookmarks for the parts after it are shown on the
        // right.
        switch (_notePart)
        {
            case NotePart.PARTNER:
                _partnerBookmarkL.enabled = true;
                _partnerBookmarkL.sprite = _selectPartnerBookmark;
                _creatureBookmarkR.enabled = true;
                _collectionBookmarkR.enabled = true;
                _photoImage.sprite = _partnerPhotoList[index];
                break;
            case NotePart.CREATURE:
                _partnerBookmarkL.enabled = true;
                _creatureBookmarkL.enabled = true;
                _creatureBookmarkL.sprite = _selectCreatureBookmark;
                _collectionBookmarkR.enabled = true;
                _photoImage.sprite = _creaturePhotoList[index];
                break;
            case NotePart.COLLECTION:
                _partnerBookmarkL.enabled = true;
                _creatureBookmarkL.enabled = true;
                _collectionBookmarkL.enabled = true;
                _collectionBookmarkL.sprite = _selectCollectionBookmark;
                _photoImage.sprite = _collectionPhotoList[index];
                break;
            default:
                break;
        }
    }

    private void ResetBookMark()
    {
        // Restores the normal sprites and hides all six bookmarks, so ShowPhoto turns on only what
        // the chosen part needs.
        _partnerBookmarkL.sprite = _normalPartnerBookmark;
        _creatureBookmarkL.sprite = _normalCreatureBookmark;
        _collectionBookmarkL.sprite = _normalCollectionBookmark;
        _partnerBookmarkL.enabled = false;
        _creatureBookmarkL.enabled = false;
        _collectionBookmarkL.enabled = false;
        _partnerBookmarkR.enabled = false;
        _creatureBookmarkR.enabled = false;
        _collectionBookmarkR.enabled = false;
    }

    public void OnLoadReady()
    {
        // The flag lets OnShowIntroAnimEnd move on later if the intro is still playing now.
        _loadReady = true;
        if (_animator.GetCurrentAnimatorStateInfo(0).IsName(_showAnimName))
        {
            // A normalized time of 1 or more means the intro has played through once, so a load
            // that finishes last is enough to move on.
            if (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
            {
                ShowEnterTip();
            }
        }
    }
    private void OnShowIntroAnimEnd()
    {
        if (_loadReady)
        {
            ShowEnterTip();
        }
    }
}
