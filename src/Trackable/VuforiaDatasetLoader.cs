/*
 * On its first Update, creates, loads and activates one Vuforia dataset for each name in Datasets,
 * logging each success or failure; later frames do nothing.
 */
using UnityEngine;
using Vuforia;
using Console;

namespace Trackable
{
	public class VuforiaDatasetLoader : MonoBehaviour 
	{

		public string[] Datasets;

		private bool mbInited;

		// Update is called once per frame
		void Update () 
		{
			if( !mbInited )
			{
				ObjectTracker tracker = TrackerManager.Instance.GetTracker<ObjectTracker>();

				foreach( string dataset in Datasets )
				{
					DataSet dataSet = tracker.CreateDataSet();
					// Each name is a file stem: "cars" becomes CachePath + "cars.xml", loaded as
					// an absolute path.
					string path = MainConsole.CachePath + dataset + ".xml";
					if( dataSet.Load(path, VuforiaUnity.StorageType.STORAGE_ABSOLUTE))
					{
						Debug.Log("Dataset loaded: " + dataset);
						tracker.ActivateDataSet( dataSet );
					}
					else
					{
						Debug.LogWarning("Dataset failed to load: " + dataset);
					}
				}

				// Set after the loop even when loads fail, so failed datasets are not retried.
				mbInited = true;
			}
		}
	}
}
