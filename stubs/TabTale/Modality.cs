// Stand-in for the publisher framework's modality manager: modal popups loaded by path on a layer of their own.
using System.Collections.Generic;
using UnityEngine;

namespace TabTale
{
    /// <summary>Whether a modal popup darkens and blocks what is behind it.</summary>
    public enum IModalMaskType
    {
        Masked,
        NonMasked,
    }

    /// <summary>A modal popup to show: its prefab path and mask; once shown, Parent holds it.</summary>
    public class AppModalHandle
    {
        public AppModalHandle(string path, IModalMaskType maskType)
        {
            Path = path;
            MaskType = maskType;
        }

        public string Path { get; }

        public IModalMaskType MaskType { get; }

        public GameObject Parent { get; internal set; }
    }

    /// <summary>On a shown modal popup; Close removes it.</summary>
    public class AppModalView : MonoBehaviour
    {
        public void Close()
        {
            Destroy(transform.parent.gameObject);
        }
    }

    public interface IModalityManager
    {
        /// <summary>
        /// Shows the popup: over what is open when overlay is set, else only when nothing is open;
        /// with closeOthers the modal popups already open go first. Null when it is not shown.
        /// </summary>
        AppModalHandle Add(AppModalHandle handle, bool overlay, bool closeOthers);
    }

    public class ModalityManager : IModalityManager
    {
        private readonly List<GameObject> m_Open = new List<GameObject>();

        public AppModalHandle Add(AppModalHandle handle, bool overlay, bool closeOthers)
        {
            GameObject prefab = Resources.Load<GameObject>(handle.Path);
            if (prefab == null)
            {
                return null;
            }
            m_Open.RemoveAll(parent => parent == null);
            if (!overlay && !closeOthers && m_Open.Count > 0)
            {
                return null;
            }
            if (closeOthers)
            {
                foreach (GameObject parent in m_Open) Object.Destroy(parent);
            }
            handle.Parent = new GameObject("modal " + handle.Path);
            Object.DontDestroyOnLoad(handle.Parent);
            m_Open.Add(handle.Parent);
            GameObject popup = Object.Instantiate(prefab, handle.Parent.transform);
            if (popup.GetComponent<AppModalView>() == null) popup.AddComponent<AppModalView>();
            Host.Output("[modal] " + handle.Path);
            return handle;
        }
    }
}
