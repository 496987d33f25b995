/*
 * Wraps an Entity Framework context to read ApplicationSettingModel rows and to stage changes to
 * them. Insert, Update and Delete change only the context's tracking state and report true or
 * false, so nothing reaches the database until Save calls SaveChanges. A caller makes its changes
 * first and then calls Save once. The context given to the constructor is shared by every method
 * and is disposed by Dispose.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using ObtaRex.Models;

namespace ObtaRex.Repository
{
    public class ApplicationSettingRepository
    {
        private DbContextEf _db;
        public ApplicationSettingRepository(DbContextEf Db)
        {
            _db = Db;
        }
        public bool Delete(ApplicationSettingModel app)
        {
            try
            {
                _db.Entry(app).State = System.Data.Entity.EntityState.Deleted;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// If no row has the id, GetById returns null and Delete's Entry call throws on it, which
        /// Delete turns into false.
        /// </summary>
        public bool DeleteById(int id)
        {
            try
            {
                var applicationSetting = GetById(id);
                return Delete(applicationSetting);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Dispose()
        {
            _db.Dispose();
        }
        public IEnumerable<ApplicationSettingModel> GetAll()
        {
            return _db.ApplicationSetting;
        }
        public ApplicationSettingModel? GetById(int id)
        {
            return _db.ApplicationSetting.Find(id);
        }

        /// <summary>
        /// With duplicate keys this yields the first row the query returns; with no match it yields
        /// null.
        /// </summary>
        public ApplicationSettingModel? GetByKey(string key)
        {
            return _db.ApplicationSetting.Where(a => a.Key == key).FirstOrDefault();
        }
        public bool Insert(ApplicationSettingModel app)
        {
            try
            {
                _db.ApplicationSetting.Add(app);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Save()
        {
            _db.SaveChanges();
        }
        /// <summary>
        /// The context refuses to attach a second instance with a key it already tracks, for
        /// example one loaded through GetById, so that instance is detached first. Marking the
        /// entity Modified makes Save write all of its columns.
        /// </summary>
        public bool Update(ApplicationSettingModel app)
        {
            try
            {
                var isTracked = _db.Set<ApplicationSettingModel>().Local.FirstOrDefault(c => c.ID == app.ID);
                if (isTracked != null)
                {
                    _db.Entry(isTracked).State = System.Data.Entity.EntityState.Detached;
                }
                _db.Entry(app).State = System.Data.Entity.EntityState.Modified;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

    }
}
