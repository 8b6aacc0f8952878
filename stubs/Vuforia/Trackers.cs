// Stands in for Vuforia's trackers and data sets (TrackerManager, ObjectTracker, DataSet, VuforiaUnity.StorageType).
using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using UnityEngine;

namespace Vuforia
{
	public static class VuforiaUnity
	{
		public enum StorageType
		{
			STORAGE_ABSOLUTE
		}
	}

	public class TrackerManager
	{
		public static readonly TrackerManager Instance = new TrackerManager();
		readonly ObjectTracker m_Tracker = new ObjectTracker();

		public T GetTracker<T>() where T : ObjectTracker
		{
			return (T)m_Tracker;
		}
	}

	public class ObjectTracker
	{
		public DataSet CreateDataSet()
		{
			return new DataSet();
		}

		public bool ActivateDataSet(DataSet dataSet)
		{
			Debug.Log("[vuforia] data set active: " + dataSet.m_Path);
			return true;
		}
	}

	// A data set loads when its file at the path can be read as XML.
	public class DataSet
	{
		internal string m_Path;

		public bool Load(string path, VuforiaUnity.StorageType storage)
		{
			m_Path = path;
			try
			{
				XDocument.Load(path);
				return true;
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is XmlException)
			{
				return false;
			}
		}
	}

	public class ImageTargetBehaviour : MonoBehaviour
	{
	}
}
