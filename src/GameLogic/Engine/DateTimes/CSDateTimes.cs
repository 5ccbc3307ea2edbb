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
            System.DateTime time = System.DateTime.MinValue;
            // uTime is read as UTC seconds and the result is local time, with the offset in force
            // at that moment.
            time = System.DateTime.UnixEpoch.AddSeconds(uTime).ToLocalTime();
            return time;
        }
        /// <summary>
        /// 将客户端的DateTime转为int值
        /// </summary>
        public static double ConvertDateTimeInt(System.DateTime dateTime)
        {
            double intResult = 0;
            System.DateTime startTime = System.DateTime.UnixEpoch;
            // Fractional seconds, with dateTime taken as local time unless its Kind is Utc.
            intResult = (dateTime.ToUniversalTime() - startTime).TotalSeconds;
            return intResult;
        }
    }
}
