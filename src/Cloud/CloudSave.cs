using System;
using UnityEngine;

namespace Cloud
{
    /// <summary>
    /// Keeps the DataBehaviours of its object in the cloud: the data is the version, then for each
    /// part its length and its bytes. At start the cloud's copy is handed to each part, then the
    /// merged whole is written back, and again whenever a part changes.
    /// </summary>
    public class CloudSave : MonoBehaviour
    {
        DataBehaviour[] parts;

        void Start()
        {
            parts = GetComponents<DataBehaviour>();
            byte[] data = CloudSaveService.Load();
            if (data != null && data.Length >= 4)
            {
                DataVersion v = new DataVersion(BitConverter.ToInt32(data, 0));
                int start = 4;
                foreach (DataBehaviour p in parts)
                {
                    if (start + 4 > data.Length) break;
                    int length = BitConverter.ToInt32(data, start);
                    start += 4;
                    p.sync(data, start, length, v);
                    start += length;
                }
            }
            foreach (DataBehaviour p in parts)
                p.register_onchange(Write);
            Write();
        }

        public void Write()
        {
            int total = 4;
            foreach (DataBehaviour p in parts)
                total += 4 + p.length();
            byte[] data = new byte[total];
            BitConverter.GetBytes(DataVersion.current).CopyTo(data, 0);
            int start = 4;
            foreach (DataBehaviour p in parts)
            {
                int length = p.length();
                BitConverter.GetBytes(length).CopyTo(data, start);
                p.fill(data, start + 4);
                start += 4 + length;
            }
            CloudSaveService.Save(data);
        }
    }
}
