using System;
using System.Collections.Generic;
using System.Linq;
using LiteDB;

namespace WorkOrder.Services
{
    /// <summary>
    /// What the LiteDB repositories of int-keyed records share over one collection: list, find by
    /// id, delete, and save (insert when the Id is 0, else update). A repository exposes FindById
    /// and DeleteAll under its own public names where it offers them.
    /// </summary>
    public abstract class LiteRepository<T>
    {
        protected readonly ILiteCollection<T> Collection;
        private readonly Func<T, int> _id;

        protected LiteRepository(ILiteCollection<T> collection, Func<T, int> id)
        {
            Collection = collection;
            _id = id;
        }

        public List<T> Select()
        {
            return Collection.FindAll().ToList();
        }

        public bool Delete(int id)
        {
            return Collection.Delete(id);
        }

        public bool Save(T obj)
        {
            if (_id(obj) == 0)
            {
                Collection.Insert(obj);
                return true;
            }
            return Collection.Update(obj);
        }

        protected T FindById(int id)
        {
            return Collection.FindById(id);
        }

        protected bool DeleteAll()
        {
            Collection.DeleteAll();
            return true;
        }
    }
}
