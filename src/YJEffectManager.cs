using UnityEngine;

public class YJEffectManager : YJManager {

	#region Instance

	public static YJEffectManager Instance { get; private set; }

	protected override void Awake()
	{
		base.Awake ();
		Instance = this;
	}
	#endregion

	/// <summary>
	/// Creates to location.持续时间从加载结束时开始计时
	/// </summary>
	/// <returns>The to location.</returns>
	/// <param name="location">Location.</param>
	/// <param name="path">Path.</param>
	public GameObject CreateToLocation(Transform location, string path, float duration = -1f)
	{
		Object prefab = YJAssetManager.Instance.Load (path);
		if (prefab == null) {
			Debug.LogError ("bad effect path when create to location:" + path);
			return null;
		}
		GameObject obj = Instantiate (prefab)as GameObject;
		// The effect copies the location's world position and rotation once and does not follow it
		// afterwards.
		obj.transform.position = location.position;
		obj.transform.eulerAngles = location.eulerAngles;
		//如存在时间限制 则执行
		if (duration > 0) {
			// The timer starts after the synchronous load and instantiate, so duration counts from
			// when the effect exists. A duration of zero or less keeps it forever.
			YJScheduleManager.Instance.RunAfterTime (duration, (objToDes) => {
				Destroy ((Object)objToDes);
			}, obj);
		}
		return obj;
	}
	/// <summary>
	/// Creates to parent.持续时间从加载结束时开始计时
	/// </summary>
	/// <returns>The to parent.</returns>
	/// <param name="parent">Parent.</param>
	/// <param name="path">Path.</param>
	public GameObject CreateToParent(Transform parent, string path, float duration = -1f)
	{
		Object prefab = YJAssetManager.Instance.Load (path);
		if (prefab == null) {
			Debug.LogError ("bad effect path when create to parent:" + path);
			return null;
		}
		GameObject obj = Instantiate (prefab)as GameObject;
		// SetParent keeps world position by default, so the local transform is reset right after
		// to center the effect on the parent.
		obj.transform.SetParent (parent);
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localEulerAngles = Vector3.zero;
		obj.transform.localScale = Vector3.one;
        //如存在时间限制 则执行
		if (duration > 0) {
            
            YJScheduleManager.Instance.RunAfterTime (duration, (objToDes) => {
                Destroy ((Object)objToDes);
			}, obj);

		}
		return obj;
	}

	/// <summary>
	/// Plaies the effect from pool.
	/// </summary>
	/// <returns>The effect from pool.</returns>
	/// <param name="prefab">effect name must be same as its filename</param>
	/// <param name="parent">Parent.</param>
	/// <param name="pos">Position.</param>
	/// <param name="recycleTime">player after Recycle time.unit:second.</param>
	/// <param name="isLocal">If set to <c>true</c> position is local.</param>
	public GameObject PlayEffectFromPool(string prefab, Transform parent,Vector3 pos,Quaternion localQuaternion,
		float recycleTime = 0.5f, bool isLocal = false)
	{
        Transform effect = YJPoolManager.Instance.Get (prefab);
		if (effect == null) {
			return null;
		}
		if (isLocal) {
			// With isLocal, pos is converted to world space first because the position is assigned
			// in world space below.
			pos = parent.TransformPoint (pos);
		}

		// Passing false keeps the pooled object's local values, which are then overwritten.
		effect.SetParent (parent, false);
		effect.localScale = Vector3.one;
		effect.position = pos;
		effect.localRotation = localQuaternion;

		effect.gameObject.SetActive (true);

		ParticleSystem ps = effect.GetComponent<ParticleSystem> ();
		// Effects that play on awake start when activated above; others need an explicit Play.
		if (ps != null && !ps.playOnAwake) {
			ps.Play ();
		}
		if (recycleTime <= 0f) {
			Debug.LogError ("effect pool recycle time < 0" + prefab);
			recycleTime = 0.5f;
		}
		// The effect goes back to the pool after recycleTime whether or not its particles have
		// finished.
		YJScheduleManager.Instance.RunAfterTime (recycleTime, (o) => {
			YJPoolManager.Instance.Put (prefab, effect, 10f, 5);
		}, null);
		return effect.gameObject;
	}
}
