// Stand-in for the Unity engine: Behaviour, a component that can be enabled and disabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb != null && mb.awoken && !destroyed && gameObject.activeInHierarchy && !gameObject.isAsset)
                {
                    Messages.Send(mb, value ? "OnEnable" : "OnDisable", null);
                }
            }
        }
    }
}
