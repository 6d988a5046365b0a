/*
 * Passes user operations to UserRepository. Create builds a UserDto with a fresh identifier,
 * Update changes the name and email of an existing user, and lookups, updates and deletes take an
 * int id.
 */
using System;
using System.Collections.Generic;
using WorkOrder.Model.Dto;

namespace WorkOrder.Services
{
    public class UserService
    {
        private readonly UserRepository _userRepository;
        public UserService(UserRepository userRepository)
        {
            _userRepository = userRepository;
        }
        public void Create(string name, string email)
        {
            // The "N" format writes the new GUID as 32 hex digits with no hyphens.
            var user = new UserDto
            {
                UserId = Guid.NewGuid().ToString("N"),
                Name = name,
                Email = email
            };
            _userRepository.AddUser(user);
        }
        public List<UserDto> GetAll()
        {
            return _userRepository.GetAllUsers();
        }
        public UserDto Get(int id)
        {
            return _userRepository.GetUserById(id);
        }
        public void Update(int id, string name, string email)
        {
            var user = _userRepository.GetUserById(id);
            // An unknown id makes Update do nothing, with no error raised.
            if (user != null)
            {
                user.Name = name;
                user.Email = email;
                _userRepository.UpdateUser(user);
            }
        }

        public void Delete(int id)
        {
            _userRepository.DeleteUser(id);
        }
    }
}
