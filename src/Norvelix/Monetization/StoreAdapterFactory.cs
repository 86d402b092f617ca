/*
 * Maps each StoreType to a creation delegate and builds adapters through it. Only StoreType.Unity
 * is registered, producing a UnityStoreAdapter. Create throws KeyNotFoundException for any other
 * type.
 */
using System.Collections.Generic;

namespace Norvelix.Monetization
{
    public class StoreAdapterFactory
    {
        private Dictionary<StoreType, CreateStoreAdapter> m_containers = new Dictionary<StoreType, CreateStoreAdapter>();

        private delegate IStoreAdapter CreateStoreAdapter(StoreManager manager);

        public StoreAdapterFactory()
        {
            m_containers[StoreType.Unity] = CreateUnityAdapter;
        }

        private IStoreAdapter CreateUnityAdapter(StoreManager manager)
        {
            return new UnityStoreAdapter(manager);
        }

        public IStoreAdapter Create(StoreType type, StoreManager manager)
        {
            return m_containers[type].Invoke(manager);
        }
    }
}
