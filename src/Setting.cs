using System;
using OmniPageCSDK.ArgTypes;
#pragma warning disable 1591
namespace OmniPageCSDK.CAPI
{
    public sealed class Setting
    {
        /// Setting's handle.
        private IntPtr _handle;

        /// Setting handle
        public IntPtr Handle
        {
            get { return _handle; }
        }

        /// Setting type
        private STSTYPES _type;
        public STSTYPES SettingType
        {
            get { return _type; }
        }

        /// Internal constructor.
        /// <param name="settingHandle">setting's handle</param>
        /// <param name="settingType">setting's type</param>
        internal Setting(IntPtr settingHandle, STSTYPES settingType)
        {
            _handle = settingHandle;
            _type = settingType;
        }

        /// Create an instance of the Setting class.
        /// <param name="settingHandle">setting's handle</param>
        public Setting(IntPtr settingHandle)
        {
            _handle = settingHandle;
            // Asks the engine for the type once, so later reads and writes reuse the cached type.
            _type = Settings.GetSettingType(settingHandle);
        }

        /// Create an instance of the Setting class.
        /// <param name="settingName">setting's name</param>
        public Setting(string settingName)
        {
            // A name that does not resolve is handled by GetStrictSettingHandle before the type
            // lookup is made.
            _handle = Settings.GetStrictSettingHandle(settingName);
            _type = Settings.GetSettingType(_handle);
        }

        /// <summary>
        /// Copies the handle and cached type without querying the engine again.
        /// </summary>
        public Setting(Setting setting)
        {
            _handle = setting._handle;
            _type = setting._type;
        }

        /// Get setting value
        /// <param name="settings">current settings</param>
        /// <returns>setting's value</returns>
        public object GetValue(Settings settings)
        {
            return settings.GetValue(_handle, _type);
        }

        /// Set setting value
        /// <param name="settings">current settings</param>
        /// <param name="value">setting's value</param>
        public void SetValue(Settings settings, object value)
        {
            settings.SetValue(_handle, _type, value);
        }

        /// <summary>
        /// Queries the engine on each read. Any engine error code surfaces as SettingException
        /// instead of false.
        /// </summary>
        public bool IsSetting
        {
            get
            {
                bool value;
                RECERR errorCode = RecAPI.kRecSettingHasSetting(_handle, out value);
                if (errorCode != RECERR.OK)
                {
                    throw new SettingException(errorCode);
                }
                return value;
            }
        }

        public object Default
        {
            get
            {
                return DefaultValues.GetDefaultValue(_handle, _type);
            }
        }

        /// Get setting's array element
        /// <param name="settings">current settings</param>
        /// <param name="index">array element's index</param>
        /// <returns>array element</returns>
        public object GetElement(Settings settings, int index)
        {
            return settings.GetArrayElementValue(_type, _handle, index);
        }

        /// Set setting's array element
        /// <param name="settings">current settings</param>
        /// <param name="index">array element's index</param>
        /// <param name="value">array element's value</param>
        public void SetElement(Settings settings, int index, object value)
        {
            settings.SetArrayElementValue(_type, _handle, value, index);
        }

        public object GetElementDefault(int index)
        {
            return DefaultValues.GetDefaultArrayValue(_handle, _type, index);
        }

        /// <summary>
        /// Equality compares handles only. The cached type is ignored because the same handle
        /// refers to the same engine setting.
        /// </summary>
        public static bool operator ==(Setting left, Setting right)
        {
            if (ReferenceEquals(left, right))
            {
                return true;
            }

            // Null equals only null, which is already covered by the reference check above.
            if (ReferenceEquals(left, null) || ReferenceEquals(right, null))
            {
                return false;
            }

            return left._handle == right._handle;
        }
        public static bool operator !=(Setting left, Setting right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            return ((obj is Setting) && (this == (Setting)obj));
        }

        public bool Equals(Setting other)
        {
            return this == other;
        }

        /// <summary>
        /// Mixing in the type stays consistent with handle-only equality, because equal handles are
        /// constructed with the type the engine reports for them. The cast to int truncates 64-bit
        /// handles.
        /// </summary>
        public override int GetHashCode()
        {
            return (int)_handle ^ (int)_type;
        }
    }
}
