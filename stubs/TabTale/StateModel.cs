// Stand-in for the publisher framework's state models: state kept by name as JSON in the data folder.
using System.IO;
using LitJson;
using UnityEngine;

namespace TabTale
{
    public interface IStateData
    {
        string GetStateName();
        string ToLogString();
        IStateData Clone();
    }

    /// <summary>
    /// Loads its state once bound and first injected (Init), from the file named after the state,
    /// or starts from new data; Save writes it back.
    /// </summary>
    public class StateModel<T> where T : class, IStateData, new()
    {
        protected T _data;

        private static string FilePath(T data) => Path.Combine(Application.persistentDataPath, data.GetStateName() + ".json");

        [PostConstruct]
        public virtual void Init()
        {
            _data = new T();
            string path = FilePath(_data);
            if (File.Exists(path))
            {
                _data = JsonMapper.ToObject<T>(File.ReadAllText(path));
            }
            ValidateInit();
        }

        /// <summary>Checks the loaded state; true when there is state to work on.</summary>
        protected virtual bool ValidateInit()
        {
            return _data != null;
        }

        protected void Save()
        {
            File.WriteAllText(FilePath(_data), JsonMapper.ToJson(_data));
        }
    }
}
