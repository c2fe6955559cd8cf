namespace ZenmeNia
{
    using System.Collections.Generic;
    using Game;
    using Game.Makeup;
    using Game.Role;
    using UnityEngine;

    /// <summary>
    /// The game's roles: the player's own one and the temporary ones that scenes make.
    /// </summary>
    public class TallenorRoleControl
    {
        private readonly Dictionary<string, TallenorRoleEntity> m_MainRoles = new Dictionary<string, TallenorRoleEntity>();
        private TallenorRoleEntity m_CurRole;
        private Transform m_MainRoleRoot;

        [Inject]
        public GameGlobalData GlobalData { get; set; }

        [Inject]
        public GameRoleModule RoleModule { get; set; }

        /// <summary>The player's role; on first use the main role of the Tallenor role config.</summary>
        public TallenorRoleEntity CurRole
        {
            get
            {
                if (m_CurRole == null)
                {
                    string name = GlobalData.MainRoleNames.Find(roleName => roleName.First == GameRoleID.Tallenor).Second;
                    m_CurRole = GetOrCreateMainRole(GlobalData.GetRoleConfigID(GameRoleID.Tallenor), name, true);
                }
                return m_CurRole;
            }
            set { m_CurRole = value; }
        }

        /// <summary>
        /// The main role of that name, made the first time: with its main-role prefabs and the
        /// player's saved look, hidden until a scene shows it. Kept across scenes when asked.
        /// </summary>
        public TallenorRoleEntity GetOrCreateMainRole(string configId, string name, bool keepAcrossScenes)
        {
            TallenorRoleEntity role = m_MainRoles.GetValue(name);
            if (role != null)
            {
                return role;
            }

            TallenorRoleConfigData config = TallenorRoleConfigData.Load(configId);
            role = TallenorRoleEntity.Create(config, name, keepAcrossScenes ? MainRoleRoot : null, false);
            foreach (string prefab in config.MainRolePrefabs)
            {
                TallenorLoad.Instantiate(prefab, role.transform, TallenorLoad.TransStayOption.Non);
            }
            WearSavedLook(role);
            role.gameObject.SetActive(false);
            m_MainRoles[name] = role;
            return role;
        }

        /// <summary>A role of the config under parent, for a scene to use and destroy; unload frees unused assets once it is destroyed.</summary>
        public TallenorRoleEntity CreateTempRole(string configId, string name, Transform parent, bool unload)
        {
            return TallenorRoleEntity.Create(TallenorRoleConfigData.Load(configId), name, parent, unload);
        }

        /// <summary>Where main roles kept across scenes stay between the scenes that show them.</summary>
        private Transform MainRoleRoot
        {
            get
            {
                if (m_MainRoleRoot == null)
                {
                    m_MainRoleRoot = new GameObject("MainRoles").transform;
                    Object.DontDestroyOnLoad(m_MainRoleRoot.gameObject);
                }
                return m_MainRoleRoot;
            }
        }

        /// <summary>The saved preset's shape and dress, then the saved makeup and hair.</summary>
        private void WearSavedLook(TallenorRoleEntity role)
        {
            ShapingRoleData shapingData = new ShapingRoleData();
            shapingData.DistributeDress(role, RoleModule.CurRoleIndex);
            shapingData.Load(role, RoleModule.CurRoleIndex);
            MakeupRoleControl makeupControl = new MakeupRoleControl();
            makeupControl.SetRole(role, RoleModule.MakeUpData);
            makeupControl.Load();
        }
    }
}
