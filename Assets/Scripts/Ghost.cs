/*
 * A SunCreature that starts at alpha 0 and bobs vertically around its start position on a sine
 * wave. Bobbing pauses while rewinding.
 */
using UnityEngine;

public class Ghost : SunCreature
{
    [Header("运动配置")]
    [SerializeField]
    private float _floatingSpeed = 0.5f;
    [SerializeField]
    private float _floatingLength = 2.0f;
    
    private Vector2 _originPos;

    protected override void Init()
    {
        base.Init();
        InitVariable();
    }

    private void InitVariable()
    {
        //初始位置
        _originPos = transform.position;

        Color color = spriteRenderer.color;
        color.a = 0;
        spriteRenderer.color = color;
    }

    protected override void FixedUpdate()
    {
        if (_timeLog.IsLoad())
        {
            return;
        }
        base.FixedUpdate();
        FloatFixUpdate();
    }

    private void FloatFixUpdate()
    {
        // With speed 0.5 and length 2, the offset swings between -2 and 2 over about 12.6 seconds.
        float distance = Mathf.Sin(Time.time * _floatingSpeed) * _floatingLength;
        transform.position = _originPos + new Vector2(0, distance);
    }
}
