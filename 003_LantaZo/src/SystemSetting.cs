/*
 * Defines the SystemSetting entity of the ClientModel Entity Framework model. Each row is keyed by
 * SystemSettingId and holds a logging level, a last update prompt time, two bandwidth utilization
 * values, an idle timeout and a sleep flag. Every property setter runs the same five steps in
 * order: a Changing partial hook, ReportPropertyChanging, SetValidValue, ReportPropertyChanged and
 * a Changed partial hook. This lets the change tracker and any PropertyChanged listeners see each
 * assignment. The factory fills only the four non-nullable properties, so the nullable ones start
 * as null.
 */
using System;

namespace LantaZo {
	#region Entities

	/// <summary>
	/// There are no comments for LantaZo.SystemSetting in the schema.
	/// </summary>
	[global::System.Serializable()]
	[global::System.Data.Entity.Core.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName = "ClientModel", Name = "SystemSetting")]
	[global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
	public partial class SystemSetting : global::System.Data.Entity.Core.Objects.DataClasses.EntityObject {
		
		#region Factory Method
		
	    /// <summary>
	    /// Create a new SystemSetting object.
	    /// </summary>
	    /// <param name="systemSettingId">Initial value of the SystemSettingId property.</param>
	    /// <param name="bandwidthUtilization_Active">Initial value of the BandwidthUtilization_Active property.</param>
	    /// <param name="bandwidthUtilization_Idle">Initial value of the BandwidthUtilization_Idle property.</param>
	    /// <param name="idleTimeout">Initial value of the IdleTimeout property.</param>
		public static SystemSetting CreateSystemSetting(global::System.Int64 systemSettingId, global::System.Int32 bandwidthUtilization_Active, global::System.Int32 bandwidthUtilization_Idle, global::System.Int32 idleTimeout) {
			// The values are assigned through the property setters, so change notifications and
			// partial hooks run even on this new, untracked object.
			SystemSetting systemSetting = new SystemSetting();
			systemSetting.SystemSettingId = systemSettingId;
			systemSetting.BandwidthUtilization_Active = bandwidthUtilization_Active;
			systemSetting.BandwidthUtilization_Idle = bandwidthUtilization_Idle;
			systemSetting.IdleTimeout = idleTimeout;
			return systemSetting;
		}

		#endregion

		#region Primitive Properties
		
		/// <summary>
		/// There are no comments for Property SystemSettingId in the schema.
		/// </summary>
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		[global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
		public global::System.Int64 SystemSettingId {
			// The getter returns the backing field directly and does not involve the change
			// tracker.
			get {
				return _SystemSettingId;
			}
			set {
				// The Changing hook runs before change tracking is notified. A partial
				// implementation that throws here stops the assignment before anything is
				// recorded.
				OnSystemSettingIdChanging(value);
				// SystemSettingId is the entity key. Once the entity is attached to a context, the
				// change tracker refuses changes to it, so the id has to be set before attaching.
				ReportPropertyChanging("SystemSettingId");
				// For a non-nullable value type, SetValidValue returns the value unchanged, so any
				// Int64 is accepted.
				_SystemSettingId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
				// The change is reported only after the field is written, so listeners that read
				// SystemSettingId see the new value.
				ReportPropertyChanged("SystemSettingId");
				OnSystemSettingIdChanged();
			}
		}
		/// <summary>
		/// Writing this field directly instead of through the setter would skip change tracking and
		/// notifications.
		/// </summary>
		private global::System.Int64 _SystemSettingId;
		
		/// <summary>
		/// There are no comments for Property LoggingLevel in the schema.
		/// </summary>
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		[global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute()]
		public Nullable<global::System.Int64> LoggingLevel {
			get {
				return _LoggingLevel;
			}
			set {
				OnLoggingLevelChanging(value);
				ReportPropertyChanging("LoggingLevel");
				// A nullable Int64 is passed through unchanged, so setting null to clear the
				// logging level is allowed.
				_LoggingLevel = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
				ReportPropertyChanged("LoggingLevel");
				OnLoggingLevelChanged();
			}
		}
		private Nullable<global::System.Int64> _LoggingLevel;
		
		/// <summary>
		/// There are no comments for Property LastUpdatePromptDateTime in the schema.
		/// </summary>
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		[global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute()]
		public Nullable<global::System.DateTime> LastUpdatePromptDateTime {
			get {
				return _LastUpdatePromptDateTime;
			}
			set {
				OnLastUpdatePromptDateTimeChanging(value);
				ReportPropertyChanging("LastUpdatePromptDateTime");
				// Null is accepted and stored as given.
				_LastUpdatePromptDateTime = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
				ReportPropertyChanged("LastUpdatePromptDateTime");
				OnLastUpdatePromptDateTimeChanged();
			}
		}
		private Nullable<global::System.DateTime> _LastUpdatePromptDateTime;
		
		/// <summary>
		/// There are no comments for Property BandwidthUtilization_Active in the schema.
		/// </summary>
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		[global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(IsNullable=false)]
		public global::System.Int32 BandwidthUtilization_Active {
			get {
				return _BandwidthUtilization_Active;
			}
			set {
				OnBandwidthUtilization_ActiveChanging(value);
				ReportPropertyChanging("BandwidthUtilization_Active");
				// Any Int32 is accepted and no range is checked here. Limits have to come from a
				// partial hook or from callers.
				_BandwidthUtilization_Active = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
				ReportPropertyChanged("BandwidthUtilization_Active");
				OnBandwidthUtilization_ActiveChanged();
			}
		}
		private global::System.Int32 _BandwidthUtilization_Active;
		
		/// <summary>
		/// There are no comments for Property BandwidthUtilization_Idle in the schema.
		/// </summary>
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		[global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(IsNullable=false)]
		public global::System.Int32 BandwidthUtilization_Idle {
			get {
				return _BandwidthUtilization_Idle;
			}
			set {
				OnBandwidthUtilization_IdleChanging(value);
				ReportPropertyChanging("BandwidthUtilization_Idle");
				_BandwidthUtilization_Idle = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
				ReportPropertyChanged("BandwidthUtilization_Idle");
				OnBandwidthUtilization_IdleChanged();
			}
		}
		private global::System.Int32 _BandwidthUtilization_Idle;
		
		/// <summary>
		/// There are no comments for Property IdleTimeout in the schema.
		/// </summary>
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		[global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(IsNullable=false)]
		public global::System.Int32 IdleTimeout {
			get {
				return _IdleTimeout;
			}
			set {
				OnIdleTimeoutChanging(value);
				ReportPropertyChanging("IdleTimeout");
				// Like the bandwidth values, the timeout setter does no range check.
				_IdleTimeout = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
				ReportPropertyChanged("IdleTimeout");
				OnIdleTimeoutChanged();
			}
		}
		private global::System.Int32 _IdleTimeout;
		
		/// <summary>
		/// There are no comments for Property DisableSleep in the schema.
		/// </summary>
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		[global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute()]
		public Nullable<global::System.Boolean> DisableSleep {
			get {
				return _DisableSleep;
			}
			set {
				OnDisableSleepChanging(value);
				ReportPropertyChanging("DisableSleep");
				// A nullable Boolean allows three states here: true, false and null.
				_DisableSleep = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value);
				ReportPropertyChanged("DisableSleep");
				OnDisableSleepChanged();
			}
		}
		private Nullable<global::System.Boolean> _DisableSleep;

		#endregion

		#region Partial Methods

		/// <summary>
		/// If a partial method has no implementing declaration, the compiler removes it along with
		/// every call to it. The hooks in each setter cost nothing unless another part of this
		/// partial class implements them.
		/// </summary>
		partial void OnSystemSettingIdChanging(global::System.Int64 value);
		partial void OnSystemSettingIdChanged();
		partial void OnLoggingLevelChanging(Nullable<global::System.Int64> value);
		partial void OnLoggingLevelChanged();
		partial void OnLastUpdatePromptDateTimeChanging(Nullable<global::System.DateTime> value);
		partial void OnLastUpdatePromptDateTimeChanged();
		partial void OnBandwidthUtilization_ActiveChanging(global::System.Int32 value);
		partial void OnBandwidthUtilization_ActiveChanged();
		partial void OnBandwidthUtilization_IdleChanging(global::System.Int32 value);
		partial void OnBandwidthUtilization_IdleChanged();
		partial void OnIdleTimeoutChanging(global::System.Int32 value);
		partial void OnIdleTimeoutChanged();
		partial void OnDisableSleepChanging(Nullable<global::System.Boolean> value);
		partial void OnDisableSleepChanged();

		#endregion

	}

	#endregion

	
}
