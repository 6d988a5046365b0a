/*
 * Registers the application's services for dependency injection and settles the database password
 * first. A temporary provider reads the stored password from the password repository. If none is
 * stored, a 50-character password is generated, encrypted with an RSA public key into a PEM file
 * under local application data, and saved as the only record. The app's scoped and singleton
 * services are then registered, along with a LiteDbContext opened with that password. Last, Mxl
 * Blazor is set up with its locale, its icon aliases and ten embedded language resources.
 */
using System;
using System.IO;
using BlazorComponent;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Mxl.Blazor;
using Mxl.Web;
using Mxl.Web.Global;
using Mxl.Web.Services;
using SoltevoCM.Services;
using WorkOrder.Core;
using WorkOrder.Services;
using WorkOrder.Services.Data;
using WorkOrder.Utils;

namespace WorkOrder.Ext;

public static class ServicesExt
{
    /// <summary>
    /// Returns the same collection so calls can be chained. File and key work happens while
    /// services are registered, before the app's own provider exists.
    /// </summary>
    public static IServiceCollection AddAppServices(this IServiceCollection services)
    {
        // 创建密码管理器并确保数据库路径同密码保存到文件
        // 注册 SystemPasswordRepository 作为服务
        services.AddSingleton(new SystemPasswordRepository(DatabaseHelper.GetDatabasePath2()));

        // Two separate paths are used: GetDatabasePath2 holds the password store, while this path
        // is saved with the password record and later opens LiteDbContext.
        var path = DatabaseHelper.GetDatabasePath();
        string pwd1 = string.Empty;
        // A temporary provider is built only to read the stored password; the singleton repository
        // instance registered above is reused afterwards.
        using (var serviceProvider = services.BuildServiceProvider())
        {
            var passwordManager = serviceProvider.GetRequiredService<SystemPasswordRepository>();
            var spwd = passwordManager.GetItem();
            // An existing password is reused so the encrypted database stays openable; a new one
            // is made only when none or an empty one is stored.
            if (spwd != null && !string.IsNullOrEmpty(spwd.Password))
            {
                pwd1 = spwd.Password;
            }
            else
            {
                // 生成密码
                pwd1 = DatabaseHelper.GenerateSecurePassword(50);
                // The key pair and the encrypted password share one folder under the per-user
                // local application data. CreateDirectory does nothing if the folder already
                // exists.
                var appDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MyApp");
                var privateKeyPath = Path.Combine(appDir, "private_key.pem");
                var publicKeyPath = Path.Combine(appDir, "public_key.pem");
                var encryptedDataPath = Path.Combine(appDir, "encrypted_data.pem");
                Directory.CreateDirectory(appDir);

                // 生成 RSA 密钥对（如果文件不存在）
                if (!File.Exists(privateKeyPath) || !File.Exists(publicKeyPath))
                {
                    RsaHelper.GenerateKeyPair(privateKeyPath, publicKeyPath);
                }

                // 加密并保存数据
                RsaHelper.EncryptAndSaveToPem(pwd1, publicKeyPath, encryptedDataPath);
                Console.WriteLine($"Encrypted password saved to: {encryptedDataPath}");

                // Clearing first leaves exactly one stored record, so later lookups find this
                // password.
                passwordManager.DeleteAll();
                passwordManager.Insert(new SoltevoCM.Services.SystemPwdObj()
                {
                    SyatemName = "C3",
                    Password = pwd1,
                    DatabasePath = path
                });
            }
        }

        // Scoped services get one instance per scope, while AppService, PopupService and the
        // database context are singletons shared by all scopes.
        services.AddScoped<UserService>();
        services.AddScoped<CookieStorage>();
        services.AddScoped<GlobalConfig>();
        services.AddSingleton<AppService>();
        services.AddScoped<PortService>();
        services.AddScoped<DataService>();
        services.AddScoped<LangService>();
        services.AddScoped<ILocalStorageService, LocalStorageService>();
        services.AddScoped<ISessionStorageService, SessionStorageService>();
        // Open generic registration: any IDispatchService<T> resolves to DefaultDispatchService<T>
        // for the same T.
        services.AddScoped(typeof(IDispatchService<>), typeof(DefaultDispatchService<>));
        services.AddScoped<CommGroupRepository>();
        services.AddScoped<UserRepository>();
        services.AddScoped<PasswordRepository>();
        services.AddScoped<TaskMgtRepository>();
        services.AddScoped<TemplateTaskMgtRepository>();
        services.AddScoped<SystemLogRepository>();
        services.AddScoped<GroupRepository>();
        // The database context is opened with the password settled above, so that step must run
        // before this registration.
        services.AddSingleton(new LiteDbContext(path, pwd1));
        services.AddSingleton<PopupService>();
        // This alias set is passed to the FA6 SVG icon configuration below.
        var iconfont = new FontAwesome6Aliases
        {
            CssFormatter = (icon) =>
            {
                // Icon names are passed through unchanged.
                return icon;
            }
        };
        // AddI18n registers ten cultures, and each one loads its strings from an embedded resource
        // through EmbededUtil.
        services.AddMxlBlazor(opts =>
            {
                opts.Locale = new Locale("en-US", "zh-CN");
                opts.ConfigureIcons(IconSet.FA6Svg, alais => alais = iconfont);
            })
            .AddI18n(("zh-CN", EmbededUtil.GetSpecifiedLocale("zh-CN")), ("en-US", EmbededUtil.GetSpecifiedLocale("en-US")),
                ("zh-TW", EmbededUtil.GetSpecifiedLocale("zh-TW")), ("it-IT", EmbededUtil.GetSpecifiedLocale("it-IT")),
                ("ru-RU", EmbededUtil.GetSpecifiedLocale("ru-RU")), ("fr-FR", EmbededUtil.GetSpecifiedLocale("fr-FR")),
                ("es-ES", EmbededUtil.GetSpecifiedLocale("es-ES")), ("ja-JP", EmbededUtil.GetSpecifiedLocale("ja-JP")),
                ("pt-PT", EmbededUtil.GetSpecifiedLocale("pt-PT")), ("de-DE", EmbededUtil.GetSpecifiedLocale("de-DE")));

        return services;
    }
}
