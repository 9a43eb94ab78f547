using System;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

namespace LantaZo
{
    /// <summary>
    /// Provides one backup rule of a drive. A rule covers the drive-relative paths that match its
    /// root followed by its filter, a regular expression such as "^/.*"; the root "/" stands for
    /// the whole drive. Rules apply in ascending order, the first match deciding.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    [EdmEntityType(NamespaceName = "DeviceModel", Name = "fscr")]
    public class fscr : EntityObject
    {
        private string _fscr_id;
        private string _root_folder;
        private string _path_filter;
        private string _fc;
        private bool _exclude;
        private bool _is_fcr;
        private bool _is_system;
        private bool? _hidden;
        private bool? _system;
        private long? _min_size;
        private long? _max_size;
        private long _order;

        /// <summary>
        /// Expands the environment variables, written %NAME%, of a backup root.
        /// </summary>
        /// <param name="backupRoot">The backup root, e.g. "/Users/%USERNAME%".</param>
        /// <returns>The expanded root.</returns>
        public static string ExpandVariables(string backupRoot)
        {
            return Environment.ExpandEnvironmentVariables(backupRoot);
        }

        /// <summary>
        /// Gets the root with its variables expanded, e.g. "/Docs".
        /// </summary>
        public string backupRootExpanded
        {
            get
            {
                return ExpandVariables(root_folder);
            }
        }

        /// <summary>
        /// Gets the expanded root as a local path below the drive letter, e.g. "\Docs".
        /// </summary>
        public string backupRootExpanded_Local
        {
            get
            {
                return backupRootExpanded.Replace('/', '\\');
            }
        }

        /// <summary>
        /// Gets the rule as a path pattern: the root followed by the filter without its "^".
        /// </summary>
        private string RuleString
        {
            get
            {
                string filter = (path_filter ?? "").TrimStart(new char[] { '^' });
                return backupRootExpanded == "/" ? filter : backupRootExpanded + filter;
            }
        }

        /// <summary>
        /// Indicates whether the rule covers a drive-relative path, e.g. "/Docs/a.txt" (folders end
        /// with "/").
        /// </summary>
        internal bool Matches(string devicePath)
        {
            string filter = (path_filter ?? "").TrimStart(new char[] { '^' });
            return Regex.IsMatch(devicePath, "^" + (backupRootExpanded == "/" ? filter : Regex.Escape(backupRootExpanded) + filter));
        }

        /// <summary>
        /// Indicates whether the rule lies below a folder, e.g. "/Docs/", by prefix or by path
        /// segments where "[^/]+" stands for any one folder name.
        /// </summary>
        internal bool IsBelow(string devicePath)
        {
            if (RuleString.StartsWith(devicePath))
                return true;

            string[] ruleParts = RuleString.Split('/');
            string[] pathParts = devicePath.Split('/');
            if (pathParts.Length >= ruleParts.Length)
                return false;
            for (int i = 0; i < pathParts.Length - 1; i++)
            {
                if (pathParts[i] != ruleParts[i] && ruleParts[i] != "[^/]+")
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Initializes a new instance of the fscr object.
        /// </summary>
        /// <param name="fscr_id">The rule ID.</param>
        /// <param name="root_folder">The backup root, e.g. "/" or "/Docs".</param>
        /// <param name="exclude">Whether the rule excludes what it covers.</param>
        /// <param name="is_fcr">Whether the entry is a root ('is_fcr') entry.</param>
        /// <param name="is_system">Whether the rule is a system rule.</param>
        /// <param name="order">The position among the rules.</param>
        /// <returns>Returns the fscr instance.</returns>
        public static fscr Createfscr(global::System.String fscr_id, global::System.String root_folder, global::System.Boolean exclude, global::System.Boolean is_fcr, global::System.Boolean is_system, global::System.Int64 order)
        {
            fscr fscr = new fscr();
            fscr.fscr_id = fscr_id;
            fscr.root_folder = root_folder;
            fscr.exclude = exclude;
            fscr.is_fcr = is_fcr;
            fscr.is_system = is_system;
            fscr.order = order;
            return fscr;
        }

        /// <summary>
        /// Gets or sets the rule ID.
        /// </summary>
        [DataMember]
        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        public string fscr_id
        {
            get
            {
                return _fscr_id;
            }
            set
            {
                ReportPropertyChanging("fscr_id");
                _fscr_id = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("fscr_id");
            }
        }

        /// <summary>
        /// Gets or sets the backup root, e.g. "/" or "/Docs".
        /// </summary>
        [DataMember]
        [EdmScalarProperty(IsNullable = false)]
        public string root_folder
        {
            get
            {
                return _root_folder;
            }
            set
            {
                ReportPropertyChanging("root_folder");
                _root_folder = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("root_folder");
            }
        }

        /// <summary>
        /// Gets or sets the filter below the root, e.g. "^/.*".
        /// </summary>
        [DataMember]
        [EdmScalarProperty]
        public string path_filter
        {
            get
            {
                return _path_filter;
            }
            set
            {
                ReportPropertyChanging("path_filter");
                _path_filter = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("path_filter");
            }
        }

        /// <summary>
        /// Gets or sets the file class.
        /// </summary>
        [DataMember]
        [EdmScalarProperty]
        public string fc
        {
            get
            {
                return _fc;
            }
            set
            {
                ReportPropertyChanging("fc");
                _fc = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("fc");
            }
        }

        /// <summary>
        /// Gets or sets whether the rule excludes what it covers.
        /// </summary>
        [DataMember]
        [EdmScalarProperty(IsNullable = false)]
        public bool exclude
        {
            get
            {
                return _exclude;
            }
            set
            {
                ReportPropertyChanging("exclude");
                _exclude = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("exclude");
            }
        }

        /// <summary>
        /// Gets or sets whether the entry is a root ('is_fcr') entry.
        /// </summary>
        [DataMember]
        [EdmScalarProperty(IsNullable = false)]
        public bool is_fcr
        {
            get
            {
                return _is_fcr;
            }
            set
            {
                ReportPropertyChanging("is_fcr");
                _is_fcr = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("is_fcr");
            }
        }

        /// <summary>
        /// Gets or sets whether the rule is a system rule.
        /// </summary>
        [DataMember]
        [EdmScalarProperty(IsNullable = false)]
        public bool is_system
        {
            get
            {
                return _is_system;
            }
            set
            {
                ReportPropertyChanging("is_system");
                _is_system = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("is_system");
            }
        }

        /// <summary>
        /// Gets or sets whether the rule covers hidden (true) or not hidden (false) files; null
        /// for both.
        /// </summary>
        [DataMember]
        [EdmScalarProperty]
        public bool? hidden
        {
            get
            {
                return _hidden;
            }
            set
            {
                ReportPropertyChanging("hidden");
                _hidden = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("hidden");
            }
        }

        /// <summary>
        /// Gets or sets whether the rule covers system (true) or not system (false) files; null
        /// for both.
        /// </summary>
        [DataMember]
        [EdmScalarProperty]
        public bool? system
        {
            get
            {
                return _system;
            }
            set
            {
                ReportPropertyChanging("system");
                _system = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("system");
            }
        }

        /// <summary>
        /// Gets or sets the smallest size covered; null for no limit.
        /// </summary>
        [DataMember]
        [EdmScalarProperty]
        public long? min_size
        {
            get
            {
                return _min_size;
            }
            set
            {
                ReportPropertyChanging("min_size");
                _min_size = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("min_size");
            }
        }

        /// <summary>
        /// Gets or sets the largest size covered; null for no limit.
        /// </summary>
        [DataMember]
        [EdmScalarProperty]
        public long? max_size
        {
            get
            {
                return _max_size;
            }
            set
            {
                ReportPropertyChanging("max_size");
                _max_size = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("max_size");
            }
        }

        /// <summary>
        /// Gets or sets the position among the rules.
        /// </summary>
        [DataMember]
        [EdmScalarProperty(IsNullable = false)]
        public long order
        {
            get
            {
                return _order;
            }
            set
            {
                ReportPropertyChanging("order");
                _order = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("order");
            }
        }
    }
}
