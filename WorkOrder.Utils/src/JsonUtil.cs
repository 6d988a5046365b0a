/*
 * Wraps Newtonsoft.Json serialisation and deserialisation as extension methods that write and read
 * dates as "yyyy-MM-dd HH:mm:ss". By default both use the shared static settings, under which a
 * reference loop in the object graph throws. allowCircularRef instead builds settings that skip
 * looping references.
 */
using Newtonsoft.Json;

namespace WorkOrder.Utils;

public static class JsonUtil
{
    private static JsonSerializerSettings options = new JsonSerializerSettings()
    {
        //序列化属性后时间格式问题解决方案 行2
        DateFormatString = "yyyy-MM-dd HH:mm:ss"
    };

    /// <summary>
    /// 对象转JSON string
    /// </summary>
    /// <param name="allowCircularRef">是否允许循环引用</param>
    /// <returns></returns>
    public static string ToJson(this object obj, bool allowCircularRef = false)
    {
        //循环引用时，报错，解决方案
        string tReturn = "{}";
        if (allowCircularRef)
        {
            // This local shadows the static options field inside this block only.
            var options = new JsonSerializerSettings()
            {
                //循环引用时候，报错，解决方案 行1
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                //序列化属性后时间格式问题解决方案 行2
                DateFormatString = "yyyy-MM-dd HH:mm:ss"
            };
            tReturn = JsonConvert.SerializeObject(obj, options);
        }
        else
        {
            tReturn = JsonConvert.SerializeObject(obj, options);
        }

        return tReturn;
    }

    /// <summary>
    ///JSON String转对象
    /// </summary>
    /// <param name="allowCircularRef">是否允许循环引用</param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public static T JsonToObj<T>(this string json, bool allowCircularRef = false)
    {
        T? tReturn = default(T);
        if (allowCircularRef)
        {
            var options = new JsonSerializerSettings()
            {
                //循环引用时候，报错，解决方案 行1
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                //序列化属性后时间格式问题解决方案 行2
                DateFormatString = "yyyy-MM-dd HH:mm:ss"
            };
            tReturn = JsonConvert.DeserializeObject<T>(json, options);
        }
        else
        {
            // JSON "null" yields default(T) here, even though the return type is not marked
            // nullable.
            tReturn = JsonConvert.DeserializeObject<T>(json, options);
        }

        return tReturn;
    }
}
