/*
 * Exception types for setting failures, all derived from SettingBaseException, which only passes
 * its message to Exception.
 */
using System;
using OmniPageCSDK.ArgTypes;

namespace OmniPageCSDK.CAPI
{
    public class SettingBaseException : Exception
    {
        public SettingBaseException(string errorString) : base(errorString)
        {
        }
    }

    public class SettingException : SettingBaseException
    {
        /// <summary>
        /// Keeps the failing RECERR; the message embeds its name, e.g. "Setting error exception:
        /// STSMN_PARAMETER_ERR".
        /// </summary>
        public RECERR rc;
        public SettingException(RECERR err)
            : base(String.Format("Setting error exception: {0}", err.ToString()))
        {
            this.rc = err;
        }
    }

    /// <summary>
    /// Carries no data beyond its fixed message.
    /// </summary>
    public class NoMoreSettingCollectionException : SettingBaseException
    {
        public NoMoreSettingCollectionException()
            : base("Cannot create more setting collection exception")
        {
        }
    }

    public class NoSettingException : SettingBaseException
    {
        public NoSettingException()
            : base("Setting not found exception")
        {
        }
    }
}
