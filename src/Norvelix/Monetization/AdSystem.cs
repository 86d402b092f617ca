/*
 * Gathers every IAdsManager component under this object, inactive ones included, during
 * InitSystem. It forwards each UpdateSystem tick to all of them. GetManager returns the first
 * manager of the requested type, or null when none matches. InitSystem must run before
 * UpdateSystem or GetManager, since both read the array.
 */
using UnityEngine;

namespace Norvelix.Monetization
{
    using Norvelix.Core;

    public class AdSystem : MonoBehaviour, ISystem
    {
        private IAdsManager[] m_adsManagers;

        public void InitSystem()
        {
            this.m_adsManagers = this.GetComponentsInChildren<IAdsManager>(true);
        }

        public void StartSystem(CavEngine gameEngine)
        {
        }

        public void UpdateSystem(float dt)
        {
            foreach(var adsManager in m_adsManagers)
            {
                adsManager.UpdateAdManager(dt);
            }
        }

        public void OnChangeScene(int index)
        {
        }

        public T GetManager<T>() where T : class, IAdsManager
        {
            foreach(var adsManager in this.m_adsManagers)
            {
                if (adsManager is T)
                    return adsManager as T;
            }
            return null;
        }
        
    }
}
