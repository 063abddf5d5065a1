/*
 * Exit door singleton that shows rescue progress with sign lights and starts escapes and level
 * changes through LevelManager. On Awake it sets all sign lights red and binds AudioSystem's Play
 * to the escape event, so each Escape plays a sound and then tells LevelManager; AddEvent hooks
 * extra actions onto the same event.
 */
using UnityEngine;

public class EscapeDoor : MonoBehaviour
{
    //门单例，无需要配置的参数
    protected static EscapeDoor instance;

    [Header("指示灯")]
    [SerializeField] protected Sprite _redLight;
    [SerializeField] protected Sprite _greenLight;
    [SerializeField] protected Color _redColor;
    [SerializeField] protected Color _greenColor;
    [SerializeField] private Animator _animator;
    
    [SerializeField] protected SpriteRenderer[] _signLight = new SpriteRenderer[3];
    [SerializeField] protected SFLight[] _sfLight = new SFLight[3];

    //逃离音效播放事件
    protected event EventBase.EventDelegate _escapeEvent;

    //====================================

    public static EscapeDoor GetInstance()
    {
        if( !instance )    instance = FindObjectOfType<EscapeDoor>();

        return instance;
    }

    protected void Awake()
    {
        Init();
    }

    //========================================
    //基层功能

    protected void Init()
    {
        InitInstance();
        InitSignLight();
        InitEvent();
    }

    protected void InitInstance()
    {
        instance = this;
    }
    //指示灯的数量跟SignLight数组大小一致
    protected void InitSignLight()
    {
        // Every element must be assigned in the Inspector, since each one is dereferenced.
        for(int i = 0;i < _signLight.Length;i++)
        {
            //未完成撤离的囚犯数就是门亮的指示灯数
            _signLight[i].sprite = _redLight;//_redLight最初是标准
        }
    }

    protected void InitEvent()
    {
        //音效处理
        _escapeEvent += AudioSystem.GetInstance().Play;
    }
    
    public void Escape()
    {
        Debug.Log("Escape1!");
        if( _escapeEvent != null ) 
        {
            //播放撤离时最后的警报音效
            if( LevelManager.GetInstance().rescuedCount == 2 ) 
                _escapeEvent.Invoke( gameObject, EventBase.EventType.ESCAPE_LAST );
            else
                _escapeEvent.Invoke( gameObject, EventBase.EventType.ESCAPE );
        }
        LevelManager.GetInstance().Escape();
    }

    //~~~~~~~~~~~~~~~~~~~~~~~~~~
    //动画播放函数
    //已确定需要有玩家按键才能逃离，目前这段动画没有必要播放，只起简单的过场作用
    public void PlayEscapeAnim()
    {
        GetComponent<Animator>().Play("Escape3");
    }

    //====================================
    //楼层跳转

    public void NextLevel()
    {
        //HeadBonus 系统，跳转时，存储头部奖励
        HeadBonus hb = FindObjectOfType<HeadBonus>();
        if( hb )
            hb.AddBonus();

        LevelManager.GetInstance().NextLevel();
    }

    //=====================================
    //车门特性绑定
    //指示玩家拯救还是未拯救的
    public void UpdateSignLight( int count )
    {
        // All lights are set red first, then the first count turn green, so count must not exceed
        // either array length. Example: count 2 with three lights leaves lights 0 and 1 green and
        // light 2 red.
        for(int i = 0;i < _signLight.Length;i++)
        {
            _signLight[i].sprite = _redLight;
        }

        for(int i = 0;i < _sfLight.Length;i++)
        {
            _sfLight[i].color = _redColor;
        }

        for(int i = 0;i < count;i++)
        {
            _signLight[i].sprite = _greenLight;
        }

        for(int i = 0;i < count;i++)
        {
            _sfLight[i].color = _greenColor;
        }

        _animator.SetInteger("escapeNumber",count);
    }

    //能拓展其他Action功能
    public void AddEvent( System.Action action )
    {
        // The lambda drops the sender and event type, so the action runs on every invocation,
        // whichever type Escape passes.
        _escapeEvent += ((o,e) => action());
    }
}
