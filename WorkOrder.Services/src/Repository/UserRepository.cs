using System.Collections.Generic;
using System.Linq;
using LiteDB;
using WorkOrder.Model.Dto;
using WorkOrder.Services.Data;

namespace WorkOrder.Services
{
    /// <summary>
    /// Users in the "users" collection. UserDto carries no numeric key, so each user is stored
    /// under a sequential int id, the id that UserService looks users up by.
    /// </summary>
    public class UserRepository
    {
        private readonly LiteDbContext _db;

        public UserRepository(LiteDbContext db)
        {
            _db = db;
        }

        public void AddUser(UserDto user)
        {
            int id = _db.UserDto.Count() == 0 ? 1 : _db.UserDto.Max().AsInt32 + 1;
            _db.UserDto.Insert(new BsonValue(id), user);
        }

        public List<UserDto> GetAllUsers()
        {
            return _db.UserDto.FindAll().ToList();
        }

        public UserDto GetUserById(int id)
        {
            return _db.UserDto.FindById(id);
        }

        public void UpdateUser(UserDto user)
        {
            _db.UserDto.UpdateMany(it => new UserDto { UserId = it.UserId, Name = user.Name, Email = user.Email }, it => it.UserId == user.UserId);
        }

        public void DeleteUser(int id)
        {
            _db.UserDto.Delete(id);
        }
    }
}
