using System.Collections.Generic;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// Holds models in insertion order. A model's id is its position: farms are added in type
    /// order, so farm id, position and type index are the same number.
    /// </summary>
    public class ModelManager<T> where T : class
    {
        public List<T> models { get; private set; } = new List<T>();

        public void AddModel(T model)
        {
            models.Add(model);
        }

        /// <summary>
        /// Null when no model has that id, e.g. a farm not bought yet.
        /// </summary>
        public T GetModel(int id)
        {
            if (id < 0 || id >= models.Count)
            {
                return null;
            }

            return models[id];
        }

        public void RemoveModel(int id)
        {
            models.RemoveAt(id);
        }
    }
}
