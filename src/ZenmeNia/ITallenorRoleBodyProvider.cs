namespace ZenmeNia
{
    using System;
	using UnityEngine;
	
	
    /// <summary>
    /// Lookups take name strings, not TallenorRoleBoneID or TallenorRoleRendererID values.
    /// </summary>
    public interface ITallenorRoleBodyProvider
    {
        Transform GetBone(string boneName);
        SkinnedMeshRenderer GetRenderer(string rendererName);
        event Action<SkinnedMeshRenderer, bool> OnRendererChanged;
    }
}
