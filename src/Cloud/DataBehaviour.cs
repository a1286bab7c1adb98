using System;
using UnityEngine;

namespace Cloud
{
    /// <summary>
    /// One part of the data that CloudSave keeps in the cloud: it writes itself with fill, in
    /// length() bytes, takes the cloud's copy through sync, and tells of its changes through
    /// register_onchange.
    /// </summary>
    public abstract class DataBehaviour : MonoBehaviour
    {
        public abstract void fill(byte[] data, int start);
        public abstract int length();
        public abstract void register_onchange(Action onchange);
        public abstract void sync(byte[] data, int start, int size, DataVersion version);
    }
}
