/*
 * Reads and writes the login-password records straight on the context's LoginPassWord collection,
 * without the shared LiteRepository, so there is no insert-or-update Save here.
 */
using System.Collections.Generic;
using System.Linq;
using WorkOrder.Model.Spec;
using WorkOrder.Services.Data;

namespace WorkOrder.Services
{
    /// <summary>
    /// App login passwords in the "password" collection, one record per machine type.
    /// </summary>
    public class PasswordRepository
    {
        private readonly LiteDbContext _db;

        public PasswordRepository(LiteDbContext db)
        {
            _db = db;
        }

        public List<C3_LoginPassWord> Select()
        {
            return _db.LoginPassWord.FindAll().ToList();
        }

        public C3_LoginPassWord GetItem(string machineType)
        {
            // The first record whose machineType equals the given text, or null when none does.
            return _db.LoginPassWord.FindOne(it => it.machineType == machineType);
        }

        public bool Updata(C3_LoginPassWord item)
        {
            // False when no stored record has this record's id.
            return _db.LoginPassWord.Update(item);
        }

        public void Insert(C3_LoginPassWord item)
        {
            _db.LoginPassWord.Insert(item);
        }
    }
}
