// Stands in for Vuforia's device camera (CameraDevice).
using UnityEngine;

namespace Vuforia
{
	public class CameraDevice
	{
		public enum CameraDirection
		{
			CAMERA_BACK = 1,
			CAMERA_FRONT
		}

		public static readonly CameraDevice Instance = new CameraDevice();

		bool m_Inited = true, m_Active = true;
		CameraDirection m_Direction = CameraDirection.CAMERA_BACK;

		public bool IsActive()
		{
			return m_Active;
		}

		public CameraDirection GetCameraDirection()
		{
			return m_Direction;
		}

		public bool Stop()
		{
			m_Active = false;
			return true;
		}

		public bool Deinit()
		{
			m_Inited = m_Active = false;
			return true;
		}

		public bool Init(CameraDirection direction)
		{
			m_Inited = true;
			m_Direction = direction;
			return true;
		}

		public bool Start()
		{
			m_Active = m_Inited;
			Debug.Log("[vuforia] camera " + m_Direction + (m_Active ? " started" : " not initialised"));
			return m_Active;
		}
	}
}
