using UnityEngine;

namespace GameLogic.Engine.DateTimes
{
    class CSDateTimes
    {
        public CSDateTimes()
        {
        }
        /// <summary>
        /// 由秒级时间戳转换到客户端的DateTime.
        /// </summary>
        public static System.DateTime ConvertIntDateTime(int uTime)
        {
            // uTime is read as UTC seconds and the result is local time, with the offset in force
            // at that moment.
            return System.DateTime.UnixEpoch.AddSeconds(uTime).ToLocalTime();
        }
        /// <summary>
        /// 将客户端的DateTime转为int值
        /// </summary>
        public static double ConvertDateTimeInt(System.DateTime dateTime)
        {
            // Fractional seconds, with dateTime taken as local time unless its Kind is Utc.
            return (dateTime.ToUniversalTime() - System.DateTime.UnixEpoch).TotalSeconds;
        }
    }
}
