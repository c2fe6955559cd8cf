/*
 * Two members: GetRVKey returns a string key, and OnRvReleased takes no arguments and returns
 * nothing.
 */
namespace ZenmeNia
{
	using UnityEngine;
	
	
	public interface ITallenorLockableStateControl
    {
        string GetRVKey();
        void OnRvReleased();
    }

    
}
