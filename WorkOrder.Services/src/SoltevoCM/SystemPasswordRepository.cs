/*
 * Keeps the database-password record in a LiteDB file of its own. Each call opens the file anew
 * and closes it when the call ends, so no handle stays open between calls.
 */
using System.Linq;
using LiteDB;

namespace SoltevoCM.Services
{
    /// <summary>
    /// The database password record, kept in its own LiteDB file.
    /// </summary>
    public class SystemPwdObj
    {
        /// <summary>
        /// LiteDB takes the property named Id as the document key.
        /// </summary>
        public int Id { get; set; }
        public string SyatemName { get; set; }
        public string Password { get; set; }
        public string DatabasePath { get; set; }
    }

    public class SystemPasswordRepository
    {
        private readonly string _path;

        public SystemPasswordRepository(string path)
        {
            _path = path;
        }

        public SystemPwdObj GetItem()
        {
            using var db = new LiteDatabase(_path);
            // The first record in "systempwd", or null when it is empty. Insert does not clear the
            // collection, so to keep a single record, call DeleteAll before Insert.
            return db.GetCollection<SystemPwdObj>("systempwd").FindAll().FirstOrDefault();
        }

        public void DeleteAll()
        {
            using var db = new LiteDatabase(_path);
            db.GetCollection<SystemPwdObj>("systempwd").DeleteAll();
        }

        public void Insert(SystemPwdObj item)
        {
            using var db = new LiteDatabase(_path);
            db.GetCollection<SystemPwdObj>("systempwd").Insert(item);
        }
    }
}
