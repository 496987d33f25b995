/*
 * Finds a user by key and saves edits to it. Find returns an entity this context already tracks
 * before it queries the database.
 */
using ObtaRex.Models;

namespace ObtaRex.Repository
{
    public class UserRepository
    {
        private DbContextEf _db;
        public UserRepository(DbContextEf Db)
        {
            _db = Db;
        }

        public UserModel? GetById(int id)
        {
            return _db.User.Find(id);
        }

        public void Save()
        {
            _db.SaveChanges();
        }
    }
}
