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
            // The 1970-01-01 epoch is shifted to local time, so uTime is read as UTC seconds and
            // the result is local time.
            time = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1)).AddSeconds(uTime);
            return time;
        }
        /// <summary>
        /// 将客户端的DateTime转为int值
        /// </summary>
        public static double ConvertDateTimeInt(System.DateTime dateTime)
        {
            double intResult = 0;
            System.DateTime startTime = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
            // Fractional seconds, with dateTime taken as local time.
            intResult = (dateTime - startTime).TotalSeconds;
            return intResult;
        }
    }
}
