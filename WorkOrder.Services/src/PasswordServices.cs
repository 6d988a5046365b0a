/*
 * Keeps one login password record per machine type through PasswordRepository, storing the
 * previous password beside the current one. Save inserts or updates depending on whether a record
 * for the machine type exists, while Insert and Update assume the caller already knows which case
 * applies. GetPasswordStr reads the stored password by machine type, and InitPassword resets it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WorkOrder.Model.Spec;

namespace WorkOrder.Services
{
    public class PasswordServices
    {
        private readonly PasswordRepository _passwordRepository;

        public PasswordServices(PasswordRepository passwordRepository)
        {
            _passwordRepository = passwordRepository;
        }

        public List<C3_LoginPassWord> GetList()
        {
            return _passwordRepository.Select();
        }

        /// <summary>
        /// This is an upsert keyed on machineType: an existing record keeps its identity, and only
        /// its two password fields change.
        /// </summary>
        public void Save(string machineType, string oldpassword, string newpassword)
        {
            var item = _passwordRepository.GetItem(machineType);

            if (item != null)
            {
                item.oldpassword = oldpassword;
                item.password = newpassword;
                _passwordRepository.Updata(item);
            }
            else
            {
                item = new C3_LoginPassWord();
                item.machineType = machineType;
                item.oldpassword = oldpassword;
                item.password = newpassword;
                _passwordRepository.Insert(item);
            }
        }

        /// <summary>
        /// Always inserts, without checking for an existing record of the same machine type.
        /// </summary>
        public void Insert(string machineType, string oldpassword, string newpassword)
        {
            var item = new C3_LoginPassWord();
            item.oldpassword = oldpassword;
            item.password = newpassword;
            item.machineType = machineType;
            _passwordRepository.Insert(item);
        }

        public void Update(string machineType, string oldpassword, string newpassword)
        {
            // A record for machineType must already exist, since the item is used without a null
            // check.
            var item = _passwordRepository.GetItem(machineType);
            item.oldpassword = oldpassword;
            item.password = newpassword;
            _passwordRepository.Updata(item);
        }

        public string GetPasswordStr(string machineType)
        {
            var item = _passwordRepository.GetItem(machineType);

            if (item != null)
            {
                return item.password;
            }
            else
            {
                // An unknown machine type gives an empty string rather than null.
                return "";
            }
        }

        public C3_LoginPassWord GetItem(string machineType)
        {
            return _passwordRepository.GetItem(machineType);
        }

        //把该机型的密码重置为初始密码12345678
        public void InitPassword(string machineType)
        {
            try
            {
                var item = GetItem(machineType);
                // Only the current password changes, and oldpassword keeps its earlier value. A
                // missing record or a failed update is swallowed, leaving the stored data
                // unchanged.
                item.password = "12345678";
                _passwordRepository.Updata(item);
            }
            catch (Exception ex)
            {
            }
            
        }
    }
}
