/*
 * Base class for the GLD control units. Init binds the unit to its owner, loads config every time,
 * and runs InitState only the first time its StateKey is seen in the saved state model.
 */
namespace Game.GLD
{
    public abstract class GLDControlUnitBase
    {
        protected GLDControl Owner { get; private set; }
        protected GLDStateModel GLDStateModel
        {
            get { return Owner.GLDStateModel; }
        }
        protected abstract string StateKey { get; }

        protected GLDControlUnitBase()
        {
        }

        protected abstract void InitConfig();

        protected abstract void InitState();

        /// <summary>
        /// Owner must be set first because InitConfig, StateKey checks and GLDStateModel all go
        /// through it. After the first InitState the key is marked and saved, so later launches
        /// keep the stored state. ValidateInit runs on every Init.
        /// </summary>
        public void Init(GLDControl owner)
        {
            Owner = owner;
            
            InitConfig();

            string stateKey = StateKey;
            if (!GLDStateModel.IsUnitInited(stateKey))
            {
                InitState();
                GLDStateModel.SetUnitInited(stateKey);
                Owner.SaveState();
            }

            ValidateInit();
        }

        protected virtual void ValidateInit()
        {
        }
    }
}
