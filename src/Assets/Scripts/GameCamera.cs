/*
 * Keeps a camera rig that survives scene loads following the ravel inside a rectangular zone, and
 * reports once when the kicked ravel leaves the view. SetData supplies the ravel, start position
 * and zone. Reset then places the rig, recomputes the frustum planes and floor look point, and
 * clears the lost flag. While the ravel is kicked or caught, Update clamps a target to the zone
 * and eases toward it via SetPos, which refreshes the frustum and look point after each move.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour
{
		public delegate void OnLossRavel();

		public OnLossRavel mOnLossRavel;
		
		private Camera mCamera;
		private Ravel mRavel;
		private Vector3 mStartPos;
		private Rect mFloatZone;
		
		private Plane[] mFrustumPlanes;
		private Vector3 mLookPoint;
		
		/// <summary>
		/// Set the first frame the kicked ravel is outside the frustum, so mOnLossRavel fires only
		/// once until Reset clears it.
		/// </summary>
		private bool mRavelLosted;
		
		private HideEffect mHideEffect;
		
		private CameraMover mMover;
		
		private float mSmoothTime = 0.1f;
		/// <summary>
		/// Carried between SmoothDamp calls so easing continues across frames.
		/// </summary>
		private Vector3 mVelocity = Vector3.zero;
		
		public void Awake()
		{
			DontDestroyOnLoad(gameObject);
			
			mCamera = GetComponentInChildren<Camera>();
			mHideEffect = GetComponentInChildren<HideEffect>();
			mMover = GetComponentInChildren<CameraMover>();
		}
	
		public void Update()
		{
			if (mRavel == null)
				return;
			if (!mRavel.IsKicked && !mRavel.IsCatched)
				return;
			
			if ((mFloatZone.width != 0.0f)
					|| (mFloatZone.height != 0.0f))
			{
				Vector3 nextPos = transform.position;
				Vector3 pos = mRavel.transform.position;
				
				// Any difference from the look point sets the target to the ravel's coordinate, so
				// the camera follows the ravel on x and z.
				if (pos.x > mLookPoint.x)
					nextPos.x = pos.x;
				else if (pos.x < mLookPoint.x)
					nextPos.x = pos.x;

				if (pos.z < mLookPoint.z)
					nextPos.z = pos.z;
				else if (pos.z > mLookPoint.z)
					nextPos.z = pos.z;
				
				nextPos.x = (nextPos.x > (mFloatZone.x + mFloatZone.width)) ? (mFloatZone.x + mFloatZone.width) : nextPos.x;
				nextPos.x = (nextPos.x < mFloatZone.x) ? mFloatZone.x : nextPos.x;
				
				// z is held between y + height and y, so with y = 0 and height = -20, z = 5
				// becomes 0 and z = -30 becomes -20.
				nextPos.z = (nextPos.z < (mFloatZone.y + mFloatZone.height)) ? (mFloatZone.y + mFloatZone.height) : nextPos.z;
				nextPos.z = (nextPos.z > mFloatZone.y) ? mFloatZone.y : nextPos.z;
				
				SetPos(nextPos);
			}
			
			if (mRavel.IsKicked)
			{
				if ((!GeometryUtility.TestPlanesAABB(mFrustumPlanes, mRavel.collider.bounds))
						&& (!mRavelLosted))
				{
					mRavelLosted = true;
					if (mOnLossRavel != null)
						mOnLossRavel();
				}
			}
		}
	
		public void Init()
		{
			// A 4:3 screen (aspect about 1.33) takes the raised local height, while 16:9 (about
			// 1.78) keeps its current height.
			if (mCamera.aspect < 1.5f)
			{
				Vector3 pos = mCamera.gameObject.transform.localPosition;
				pos.y = 25.5f;
				mCamera.gameObject.transform.localPosition = pos;
			}
		}

		/// <summary>
		/// Sets the data.
		/// </summary>
		/// <param name='_ravel'>
		/// Ball of ravel.
		/// </param>
		/// <param name='_startPos'>
		/// Start position of camera (before begin of the level).
		/// </param>
		/// <param name='_floatZone'>
		/// Zone of floating. If rect is empty - camera will be static.
		/// </param>
		public void SetData(Ravel _ravel, Vector3 _startPos, Rect _floatZone)
		{
			if (_ravel == null)
			{
				Debug.LogError("Try to set null ravel to GameCamera");
				return;
			}
			
			mRavel = _ravel;
			mStartPos = _startPos;
			mFloatZone = _floatZone;
		}
		
		public void Reset()
		{
			mRavelLosted = false;
			
			// Setup start position
			transform.position = mStartPos;
			
			// Recalc frustum planes
			mFrustumPlanes = GeometryUtility.CalculateFrustumPlanes(mCamera);
			
			// Recalc look point
			InitLookPoint();
			
			mHideEffect.HideBegin();
			if (mMover != null)
				mMover.Reset();
		}
		
		private void SetPos(Vector3 _newPos)
		{
			if (transform.position == _newPos)
				return;
			
			// Moves only part of the way per call, so Update keeps calling it while the rig trails
			// the target.
			transform.position = Vector3.SmoothDamp(transform.position, _newPos, ref mVelocity, mSmoothTime);
		
			// Recalc frustum planes
			mFrustumPlanes = GeometryUtility.CalculateFrustumPlanes(mCamera);
			
			// Recalc look point
			InitLookPoint();
			
			if (mMover != null)
				mMover.Reset();
		}
		
		private void InitLookPoint()
		{
			Ray ray = mCamera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0.0f));
			RaycastHit[] hits = Physics.RaycastAll(ray, 1024.0f);
			foreach (RaycastHit hit in hits)
			{
				// Takes the first Floor hit in the returned array; with no Floor hit, the previous
				// look point is kept.
				if(hit.collider.gameObject.layer == LayerMask.NameToLayer("Floor"))
				{
					mLookPoint = hit.point;
					break;
				}
			}
		}
}
