/*
 * Upgrades saved JSON for the common, city and settings saves to Consts.App.SavesVersion. Init
 * finds each class marked with MigrationAttribute in the Assembly-CSharp assembly, keeps one
 * instance per target version and checks that versions 1 through SavesVersion are all present; it
 * must run before Common, City or Settings, which use the resulting map. Each of those reads the
 * save's Version field and applies the steps for the following versions in order.
 */
using Data.PlayerSaves;
using Data.PlayerSaves.City;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Services.GameCore.Migrations
{
    /// <summary>
    /// Marks an IMigration class with the save version its step produces.
    /// </summary>
    public class MigrationAttribute : Attribute
    {
        public int TargetVersion { get; set; }

        public MigrationAttribute() { }

        public MigrationAttribute(int targetVersion)
        {
            TargetVersion = targetVersion;
        }
    }

    public class MigrationResult
    {
        public string Data { get; set; }
        /// <summary>
        /// True whenever the stored version differed from SavesVersion, including a stored version
        /// above it, where no step runs.
        /// </summary>
        public bool IsDirty { get; set; }
    }

    public class Migration
    {
        private Dictionary<int, IMigration> _migrations;
        
        public bool Init()
        {
            _migrations = GetMigrations();

            return ValidateVersions(_migrations);
        }

        public MigrationResult Common(string data)
        {
            var version = GetVersion(data);

            // From stored version v, runs steps v+1 through SavesVersion: with SavesVersion 3 and
            // a save at 1, steps 2 then 3 run; a save at 3 or higher runs none.
            for(int i = version; i < Consts.App.SavesVersion; ++i)
            {
                int target_version = i + 1;
                Debug.LogFormat("Migrate \"Common\": from {0} to {1}", target_version - 1, target_version);
                data = _migrations[target_version].Common(data);
            }

            return new MigrationResult
            {
                Data = data,
                IsDirty = version != Consts.App.SavesVersion
            };
        }

        public MigrationResult City(string data)
        {
            var version = GetVersion(data);

            for (int i = version; i < Consts.App.SavesVersion; ++i)
            {
                int target_version = i + 1;
                Debug.LogFormat("Migrate \"City\": from {0} to {1}", target_version - 1, target_version);
                data = _migrations[target_version].City(data);
            }

            return new MigrationResult
            {
                Data = data,
                IsDirty = version != Consts.App.SavesVersion
            };
        }

        public MigrationResult Settings(string data)
        {
            var version = GetVersion(data);

            for (int i = version; i < Consts.App.SavesVersion; ++i)
            {
                int target_version = i + 1;
                Debug.LogFormat("Migrate \"Settings\": from {0} to {1}", target_version - 1, target_version);
                data = _migrations[target_version].Settings(data);
            }

            return new MigrationResult
            {
                Data = data,
                IsDirty = version != Consts.App.SavesVersion
            };
        }

        private int GetVersion(string data)
        {
            try
            {
                var jobject = JObject.Parse(data);
                // A missing field or text that is not a JSON object ends as 0, so every step from
                // 1 runs.
                return jobject["Version"].Value<int>();
            }
            catch { }

            return 0;
        }

        private static Dictionary<int, IMigration> GetMigrations()
        {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies().Where(x => x.GetName().Name == "Assembly-CSharp").ToArray();

            var result = new Dictionary<int, IMigration>();
            foreach (var assembly in assemblies)
            {
                var types = assembly.GetTypes();
                foreach (var type in types)
                {
                    var attributes = type.GetCustomAttributes(typeof(MigrationAttribute), true);
                    if (attributes.Length > 0)
                    {
                        var attribute = attributes[0] as MigrationAttribute;

                        // The first type found for a version wins; later duplicates are skipped.
                        if (!result.ContainsKey(attribute.TargetVersion))
                        {
                            // Needs a parameterless constructor.
                            var instance = Activator.CreateInstance(type) as IMigration;
                            result.Add(attribute.TargetVersion, instance);
                        }
                    }
                }
            }
            return result;
        }

        private bool ValidateVersions(Dictionary<int, IMigration> migrations)
        {
            // Version 0 is the starting point and needs no step; the first gap is logged and fails
            // Init.
            for(int i = 1; i <= Consts.App.SavesVersion; ++i)
            {
                if(!migrations.ContainsKey(i))
                {
                    Debug.LogError($"Cant find migration version: {i}");
                    return false;
                }
            }
            return true;
        }
    }
}
