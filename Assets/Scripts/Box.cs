/*
 * On Awake, this base box sorts its colliders into a trigger and a solid one and passes the solid
 * one with the rigidbody to the physics setting; each physics step it then stores the velocity
 * unless the time log is loading.
 */
using UnityEngine;

public class  Box : MonoBehaviour {
	[Header ("组件配置")]
	[SerializeField] public SpriteRenderer spriteRenderer;
	[SerializeField] public Rigidbody2D rigidbody2D;
	public SFPolygon sfPolygon;
	[SerializeField] protected PMSetting _pMSetting;
	[SerializeField] protected BoxTimeLog _timeLog;

	protected const float BOX_SIZE = 0.65f;
	protected const float NEW_COLLIDER_SIZE = 0.64f;

	[HideInInspector] public Collider2D collider2D,trigger2D;

	protected Vector2 _preVelocity;
	public Vector2 Get_preVelocity(){
		return _preVelocity;
	}

	protected Prisoner _pri;



	protected virtual void Awake(){Init();}

	protected virtual void Init(){
		InitComponent();
	}

	protected virtual void InitComponent(){
		Collider2D[] colliders2D = GetComponents<Collider2D> ();
		// Trigger colliders go to trigger2D and the others to collider2D; if there are several of
		// one kind, the last one found is kept.
		for(int i = 0;i < colliders2D.Length; ++i){
			if(colliders2D[i].isTrigger) {
				trigger2D = colliders2D[i];
				continue;
			}
			collider2D = colliders2D[i];
		}
		_pMSetting.Init (rigidbody2D,collider2D);
	}

	protected virtual void FixedUpdate(){
		// While the time log reports loading, the stored velocity keeps its previous value.
		if(_timeLog && _timeLog.IsLoad())
			return;
		RecordVelocity ();
	}

	protected virtual void OnCollisionEnter2D(Collision2D coll){
	}

	protected virtual void OnCollisionStay2D(Collision2D coll) {
	}

	protected virtual void OnCollisionExit2D(Collision2D col) {
	}

	protected void RecordVelocity(){
		if(GetComponent<Rigidbody2D>()){_preVelocity = GetComponent<Rigidbody2D> ().velocity;}
	}
}
