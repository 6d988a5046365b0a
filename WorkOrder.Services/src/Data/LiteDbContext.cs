/*
 * Opens a password-protected LiteDB database file and exposes its named collections as typed
 * properties. Each property calls GetCollection on every access rather than caching the result.
 * All properties share the single LiteDatabase instance, which Dispose releases, so the context
 * must outlive any collection taken from it.
 */
using LiteDB;
using System;
using WorkOrder.Model.Dto;
using WorkOrder.Model.Spec;

namespace WorkOrder.Services.Data
{
public class LiteDbContext : IDisposable
{
private readonly LiteDatabase _database;
private readonly string _connectionString;

public LiteDbContext(string databasePath, string password)
{
try
{
_connectionString = $"Filename={databasePath}; Password={password}";
_database = new LiteDatabase(_connectionString);
}
catch (Exception ex)
{
Console.WriteLine($"LiteDB 打开数据库失败: {ex.Message}");
// Rethrowing after logging makes construction fail, so no context is returned without an open
// database; throw; also keeps the original stack trace.
throw;
}
}

/// <summary>
/// 获取集合（相当于SQL中的表）
/// </summary>
public ILiteCollection<C3_SystemLog> SystemLogs => _database.GetCollection<C3_SystemLog>("systemLog");

public ILiteCollection<C3_DevicesCommGroup> DevicesCommGroup => _database.GetCollection<C3_DevicesCommGroup>("devicescommgroup");

public ILiteCollection<C3_DevicesGroup> DevicesGroup => _database.GetCollection<C3_DevicesGroup>("devicesgroup");

public ILiteCollection<C3_LoginPassWord> LoginPassWord => _database.GetCollection<C3_LoginPassWord>("password");

public ILiteCollection<C3_TaskMgt> TaskMgt => _database.GetCollection<C3_TaskMgt>("taskmanagement");

public ILiteCollection<C3_TaskMgtTemplate> TaskMgtTemplate => _database.GetCollection<C3_TaskMgtTemplate>("templatetaskmgt");

public ILiteCollection<UserDto> UserDto => _database.GetCollection<UserDto>("users");

public void Dispose()
{
_database?.Dispose();
}
}
}
