// Stand-in for Unity's Component, Behaviour and MonoBehaviour: the parts of a GameObject and the scripts' base.
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject mGameObject;

		/// <summary>
		/// A destroyed component still gives its object here, and so its transform and components,
		/// since DestroyComponent leaves mGameObject set; Unity throws MissingReferenceException
		/// instead.
		/// </summary>
		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject.transform; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public T GetComponent<T>() where T : Component { return mGameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return mGameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return mGameObject.GetComponentsInChildren<T>(); }

		public void BroadcastMessage(string _methodName, SendMessageOptions _options) { mGameObject.BroadcastMessage(_methodName, _options); }

		public void BroadcastMessage(string _methodName, object _parameter, SendMessageOptions _options)
		{
			mGameObject.BroadcastMessage(_methodName, _parameter, _options);
		}
	}

	public class Behaviour : Component
	{
		internal bool mEnabled = true;
		internal bool mAwoken;
		internal bool mStarted;
		internal int mGuiDepth;	// GUI.depth after its last Repaint

		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled == value)
					return;
				mEnabled = value;
				if (mAwoken && gameObject.activeInHierarchy)
					Engine.Send(this, value ? "OnEnable" : "OnDisable", null);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
	}
}
