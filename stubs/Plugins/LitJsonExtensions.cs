// Stand-in for JsonData.ValueAsInt(), which the LitJson the game was built with had and LitJson 0.19.0 lacks.
namespace LitJson
{
    public static class JsonDataExtensions
    {
        /// <summary>The JSON number as an int (read as int or long).</summary>
        public static int ValueAsInt(this JsonData data)
        {
            if (data.IsLong)
            {
                return (int)(long)data;
            }
            return (int)data;
        }
    }
}
