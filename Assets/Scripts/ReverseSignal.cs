using UnityEngine;

/// <summary>
/// 反转信号发送类
/// </summary>
public class ReverseSignal : MonoBehaviour {

	// Use this for initialization
	void Awake () {
        // Survives scene loads so the next scene's ReverseScene finds it.
        DontDestroyOnLoad(gameObject);  // 在所有场景中都存在
	}
}
