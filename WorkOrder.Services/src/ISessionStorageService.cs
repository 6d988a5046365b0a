using System.Threading.Tasks;

namespace WorkOrder.Services
{
/// <summary>
/// 前端使用的 sessionStorage 存储的系统级别的配置
/// </summary>
public interface ISessionStorageService
{
/// <summary>
/// 获取指定键的值
/// </summary>
Task<T> GetItem<T>(string key);

/// <summary>
/// 设置键值对
/// </summary>
Task SetItem<T>(string key, T value);

/// <summary>
/// 移除指定键
/// </summary>
Task RemoveItem(string key);
}
}
