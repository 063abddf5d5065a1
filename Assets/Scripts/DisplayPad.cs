/*
 * Shows a level preview as stacked page UI objects under the scene's Canvas, one DisplayPage per
 * level plus a background image. Show builds the pages on first use through InitAllPage, picks
 * language-dependent sprites through getSpriteIdx and passes them to ActivePage. Hide disables
 * every page and the background. _currIndex remembers the last level shown, so moving forward
 * tilts the new page while moving back hides the later pages.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
public class DisplayPad : MonoBehaviour 
{
    private static DisplayPad instance;

    [Header("显示预制件配置")]
    [SerializeField] private GameObject _pageBGPrefab;
    [SerializeField] private DisplayPage _pagePrefab;

    [Header("显示素材配置")]
    [SerializeField] private Sprite _lockDisplaySprite;
    [SerializeField] private List<Sprite> _unlockPageBGSpriteList;
    [SerializeField] private List<Sprite> _lockPageBGSpriteList;
    [SerializeField] private List<Sprite> _clearanceStateSpriteList;
    [SerializeField] private Sprite _nullSprite;

    [Header("显示属性配置")]
    [SerializeField] private int _levelCount = 9;
    [SerializeField] private List<Sprite> _numSpriteList = new List<Sprite>();

    private Transform _pageParent;

    private GameObject _pageBGImage;
    private GameObject _clearanceState;

    //当前显示序号
    private int _currIndex = -1;

    //====================================

    public static DisplayPad GetInstance(){
        // The implicit bool test also treats a destroyed instance as missing, so a stale reference
        // is replaced by a scene search.
        if( !instance )    instance = FindObjectOfType<DisplayPad>();

        return instance;
    }

    private int getSpriteIdx (int idx,int count)
    {
        // Each sprite list is read as two halves, one per language index, with an offset of
        // language * count / 2 in integer math. Example: language 1, count 4, idx 1 gives 4 / 2 +
        // 1 = 3, while language 0 leaves idx unchanged.
        int curLanguageIndex = PlayerPrefs.GetInt("Language", 0);

        return curLanguageIndex * count / 2 + idx;
    }

	private void Awake()
    {
        Init();
	}
	
	private void Start () {
		
    }
	
    private void Init()
    {
        InitInstance();
        InitComponent();
        //清空页
        _PAGE_LIST.Clear();
    }

    private void InitInstance()
    {
        instance = this;
    }

    private void InitComponent()
    {
        _pageParent = FindObjectOfType<Canvas>().transform;
    }

    public void Show( List<Sprite> spriteList,List<Sprite> doneExtraSpriteList, List<Sprite> notDoneExtraSpriteList, List<LevelInformation> lvlInfoList, int index)
    {
        Debug.Log("lvlInfoList len: "+ lvlInfoList.Count + ":" + spriteList.Count);

        //确保Show内只拥有一个TurnPage
        if( _PAGE_LIST.Count <= 0 || !_PAGE_LIST[0].IsShowing() )//没开的时候 && 避免重复调佣Show导致的异常
            InitAllPage( spriteList, lvlInfoList );


        bool needRandom = true;
        Debug.Log(index);
        Debug.Log(index + "   " + lvlInfoList[index].Get_hasPass() +"   "+lvlInfoList[index].Get_levelName());

        Sprite clearanceState;
        if( lvlInfoList[index].Get_hasPass() )
            clearanceState = _clearanceStateSpriteList[ getSpriteIdx(1,_clearanceStateSpriteList.Count) ];
        else
            clearanceState = _clearanceStateSpriteList[ getSpriteIdx(0,_clearanceStateSpriteList.Count) ];

        Sprite extra;
        if( lvlInfoList[index].Get_doneExtra() )
            extra = doneExtraSpriteList[ getSpriteIdx(index,doneExtraSpriteList.Count) ];
        else
            extra = notDoneExtraSpriteList[ getSpriteIdx(index,notDoneExtraSpriteList.Count) ];

        // Showing the same or an earlier level keeps the page angle and hides later pages.
        // Example: after Show(3), Show(1) gives needRandom false, while Show(4) tilts the new
        // page.
        if( index <= _currIndex ) needRandom = false;
        _currIndex = index;

        if( lvlInfoList[index].Get_isUnlock())
            ActivePage( index, spriteList[index], clearanceState, extra, needRandom );
        else
            ActivePage( index, _lockDisplaySprite, _nullSprite, _nullSprite, needRandom );

    }

    public void Hide()
    {
        // Walked from the end so that RemoveAt of destroyed entries does not shift indices still
        // to be visited. Each live entry makes DisactivePage disable the whole list.
        for(int i = _PAGE_LIST.Count-1;i >= 0;i--)
        {
            if( _PAGE_LIST[i] )
               DisactivePage(_PAGE_LIST[i]);
            else
                _PAGE_LIST.RemoveAt(i);
        }

        if( _pageBGImage )
            _pageBGImage.gameObject.SetActive(false);

        _currIndex = -1;
    }

    //如果在第一个级别就按下，只有一张早已经解锁的那图；否则只有第一张早已经解锁图...
    //以免未解锁的玩家看到未解锁的图而对掉进不解锁的地方感到疑惑
    //服务于一开始可能只解锁更往前的图下面的页创建
    private void InitAllPage( List<Sprite> spriteList, List<LevelInformation> lvlInfoList)
    {
        //生成所有页
        if( _PAGE_LIST.Count <= 0 )
        {
            Debug.Log("_PAGE_LIST len "+_PAGE_LIST.Count+" : "+ _levelCount);
            for(int i = 0;i < _levelCount;i++)
            {
                //生成BG
                _PAGE_LIST.Add( Instantiate<DisplayPage>(_pagePrefab,_pageParent) );
                // One random index chooses from both lists, so the locked list needs at least as
                // many sprites as the unlocked one, and lvlInfoList needs at least _levelCount
                // entries.
                int spriteIndex = Random.Range(0,_unlockPageBGSpriteList.Count);//配置BG，避免设计者不修改单一换色的情况
                if( lvlInfoList[i].Get_isUnlock())
                    _PAGE_LIST[_PAGE_LIST.Count-1].Init( _unlockPageBGSpriteList[spriteIndex] );
                else
                    _PAGE_LIST[_PAGE_LIST.Count-1].Init( _lockPageBGSpriteList[spriteIndex] );
            }
            //生成BGImage下位
            _pageBGImage = Instantiate<GameObject>( _pageBGPrefab, _pageParent );//BGImage
            _pageBGImage.transform.localScale = new Vector3(1f,1f,1f);
            _pageBGImage.transform.localPosition = new Vector3(0f,0f,0f);
        }
        // minUnlockIdx ends one before the first locked level, and pages from it onward are
        // disabled. Example: levels 0-2 unlocked and 3 locked gives 2, so pages 2 onward are
        // disabled and pages 0 and 1 keep their state. All levels unlocked, or level 0 locked (-1
        // clamped to 0), disables every page.
        int minUnlockIdx = 0;
        for(int i = 0;i < _PAGE_LIST.Count;i++ )
        {
            if(lvlInfoList[i].Get_isUnlock())
                continue;

            minUnlockIdx = i - 1;
            break;
        }
        if(minUnlockIdx == -1)
            minUnlockIdx = 0;

        for(int i = minUnlockIdx;i < _PAGE_LIST.Count;i++)
            _PAGE_LIST[i].Disactive();

        if( _pageBGImage )
            _pageBGImage.gameObject.SetActive(true);


    }

    private void ActivePage( int index,Sprite sprite, Sprite clearanceState,Sprite extra, bool needRandom )
    {
        // Moving forward only activates and tilts the new page on top of the earlier ones. Moving
        // back first disables every later page, so the chosen page is the last one visible.
        if(needRandom)
            _PAGE_LIST[index].Active( sprite, clearanceState, extra, needRandom );//包含激活自身和子级
        else
        {
            for(int i = index+1;i < _PAGE_LIST.Count;i++)
            {
                _PAGE_LIST[i].Disactive();//反激活当前页包括子级之后的page
            }
            _PAGE_LIST[index].Active( sprite, clearanceState, extra, needRandom );
        }
    }

    //反激活所有页，包括子级
    private void DisactivePage(DisplayPage page)
    {
        for(int i = 0;i < _PAGE_LIST.Count;i++)
        {
            _PAGE_LIST[i].Disactive();
        }

    }

	private void Update () {
		
	}
   
    /// <summary>
    /// Static, so it is shared by every DisplayPad and outlives scene loads; Init clears it because
    /// pages from an unloaded scene are destroyed objects.
    /// </summary>
    private static List<DisplayPage> _PAGE_LIST = new List<DisplayPage>();//图页存储
}
