/*
 * Snapshots an NPC's local scale, sprite and layer-0 animator state (full path hash plus
 * normalized time) into four parallel lists and restores the newest snapshot on each LoadTime.
 * Scale and sprite are applied immediately. The animation values are only held in fields, which
 * LoadToSaveEvent feeds to Animator.Play after re-enabling the animator that SaveToLoadEvent
 * disabled. Subclasses extend this by calling these overrides through base and keeping their own
 * lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class NPCTimeLog : BaseTimeLog
{
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private Animator animator;
    
    /// <summary>
    /// Protected so subclasses can read them. All four lists always have the same length.
    /// </summary>
    protected List<Vector3> scaleList = new List<Vector3>();
    protected List<float> normalizedTimeList = new List<float>();
    protected List<int> animNameHashList = new List<int>();
    protected List<Sprite> spriteList = new List<Sprite>();

    private float normalizedTime;
    private int animNameHash;
    
    public override void SaveTime()
    {
        base.SaveTime();
        scaleList.Add(transform.localScale);

        normalizedTimeList.Add(animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
        animNameHashList.Add(animator.GetCurrentAnimatorStateInfo(0).fullPathHash);
        
        spriteList.Add(spriteRenderer.sprite);
    }

    public override bool LoadTime()
    {
        // Only scaleList's count is checked, because the four lists grow and shrink together.
        if (scaleList.Count == 0)
        {
            return false;
        }
        
        base.LoadTime();
        
        transform.localScale = scaleList[scaleList.Count - 1];
        spriteRenderer.sprite = spriteList[spriteList.Count - 1];
        
        // Held until LoadToSaveEvent, because the animator stays disabled for the whole load.
        normalizedTime = normalizedTimeList[normalizedTimeList.Count - 1];
        animNameHash = animNameHashList[animNameHashList.Count - 1];
        
        // Removal comes after all four reads, so each read uses the same last index.
        scaleList.RemoveAt(scaleList.Count - 1);
        spriteList.RemoveAt(spriteList.Count - 1);
        normalizedTimeList.RemoveAt(normalizedTimeList.Count - 1);
        animNameHashList.RemoveAt(animNameHashList.Count - 1);
        
        return true;
    }

    protected override void SaveToLoadEvent()
    {
        base.SaveToLoadEvent();
        animator.enabled = false;
    }

    protected override void LoadToSaveEvent()
    {
        base.LoadToSaveEvent();
        animator.enabled = true;
        animator.Play(animNameHash,0,normalizedTime);
    }
}
