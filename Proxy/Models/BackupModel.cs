/*
 * Holds one backup entry read from the backup list JSON. Equality and hashing use only name, so
 * entries with the same name count as equal whatever their id or date.
 */
using System;
using System.Text.Json.Serialization;

namespace Proxy.Models
{
    public class BackupModel
    {
        public int save_id { get; set; }
        public string name { get; set; }
        public DateTime created_at { get; set; }
        public string Serveur { get; set; }
        public string alias { get; set; }

        public override bool Equals(object obj) {
            BackupModel backup = (BackupModel)obj;
            return backup.name == this.name;
        }
        public override int GetHashCode() {
            return this.name?.GetHashCode() ?? 0;
        }
    }
}
