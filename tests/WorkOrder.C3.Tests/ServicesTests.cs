/*
 * Tests the C3 services against a LiteDB file opened with a generated password. The file sits in a
 * temp folder made per test-class instance, and xUnit builds one instance per test, so no test
 * sees another's data. Each test wires its services by hand over repositories that share the one
 * context. Group services receive the comm-group services, which is how a group rename reaches the
 * device rows. One test uses a separate password store and RSA key files in the same folder.
 */
using System.Security.Cryptography;
using System.Text;
using SoltevoCM.Services;
using WorkOrder.Model.Spec;
using WorkOrder.Services;
using WorkOrder.Services.Data;

namespace WorkOrder.C3.Tests;

/// <summary>
/// The services' rules over an encrypted LiteDB file in a temp folder, joined as the program
/// registers them.
/// </summary>
public class ServicesTests : IDisposable
{
    private readonly string dir = Directory.CreateTempSubdirectory("c3db").FullName;
    /// <summary>
    /// The single context that every repository in a test is built over, so writes through one
    /// service are visible to the others.
    /// </summary>
    private readonly LiteDbContext db;

    public ServicesTests()
    {
        // The generated password is 50 letters and digits, as the database-password test asserts.
        db = new LiteDbContext(Path.Combine(dir, "c3.db"), DatabaseHelper.GenerateSecurePassword(50));
    }

    public void Dispose()
    {
        // Disposed first so the database file is closed before its folder is deleted recursively.
        db.Dispose();
        Directory.Delete(dir, true);
    }

    [Fact]
    public void Groups_DefaultGroupSeededOnce_FullDeleteKeepsIt_AndRenamesReachTheDevices()
    {
        var comm = new CommGroupServices(new CommGroupRepository(db));
        var groups = new GroupServices(new GroupRepository(db), comm);
        // Calling InitData twice checks that seeding is idempotent: only the default group "01"
        // exists afterwards.
        groups.InitData();
        groups.InitData();
        Assert.Equal(new[] { "01" }, groups.GetList().Select(g => g.GroupID));
        Assert.True(groups.OnSave(new C3_DevicesGroup { GroupID = "02", GroupName = "Field" }));
        // Search by GroupID is a partial match: "2" finds "02".
        Assert.Single(groups.GetList(new DevicesCommGroupSearchModel { GroupID = "2" }));
        // Name search ignores case and matches part of the name, so "FIE" finds "Field".
        Assert.Single(groups.GetList(new DevicesCommGroupSearchModel { GroupName = "FIE" }));

        // A device row in group "02" whose GroupName must follow the group's rename.
        comm.OnSave(new C3_DevicesCommGroup { GroupID = "02", GroupName = "Field", EquipmentID = "15", PTTID = "0215" });
        var field = groups.GetList().First(g => g.GroupID == "02");
        field.GroupName = "Yard";
        groups.OnSave(field);
        // The rename is copied to device rows only here, after OnSave; the assertion below needs
        // both calls.
        groups.UpdateDeviceMsg();
        Assert.Equal("Yard", comm.GetList().Single().GroupName);

        // the incoming order is kept after the default group, which is not doubled
        Assert.True(groups.DisposeGroupSelectedIndex(new List<C3_DevicesGroup> { new() { GroupID = "03", GroupName = "B" }, new() { GroupID = "01" }, field }));
        // Ordering by Id shows the rewritten storage order: the default group first, then the
        // incoming groups in their given order, with the incoming "01" skipped rather than stored
        // twice.
        Assert.Equal(new[] { "01", "03", "02" }, groups.GetList().OrderBy(g => g.Id).Select(g => g.GroupID));
        // Delete with no arguments clears every group except the default one.
        Assert.True(groups.Delete());
        Assert.Equal(new[] { "01" }, groups.GetList().Select(g => g.GroupID));
    }

    [Fact]
    public void Devices_ControlDeviceSeeded_SearchBatchSaveAndDelete()
    {
        var comm = new CommGroupServices(new CommGroupRepository(db));
        // Seeding twice still leaves exactly one device, the control device with PTTID "0100".
        comm.InitData();
        comm.InitData();
        Assert.Equal("0100", comm.GetList().Single().PTTID);
        // OnBatchSave returns the number of rows saved, here 2.
        Assert.Equal(2, comm.OnBatchSave(new List<C3_DevicesCommGroup>
        {
            new() { GroupID = "02", GroupName = "Field", EquipmentID = "15", EquipmentName = "Pump A", PTTID = "0215" },
            new() { GroupID = "03", GroupName = "Yard", EquipmentID = "01", EquipmentName = "Gate", PTTID = "0301" },
        }));
        // Filters match on part of the value ("2" in "02", "030" in "0301") and, for equipment
        // names, ignore case ("pump" finds "Pump A").
        Assert.Equal("0215", comm.GetList(new DevicesCommGroupSearchModel { GroupID = "2" }).Single().PTTID);
        Assert.Equal("0301", comm.GetList(new DevicesCommGroupSearchModel { PTTID = "030" }).Single().PTTID);
        Assert.Equal("0215", comm.GetList(new DevicesCommGroupSearchModel { EquipmentName = "pump" }).Single().PTTID);
        // An empty id list deletes nothing and reports false.
        Assert.False(comm.BatchDelete(new List<int>()));
        Assert.True(comm.BatchDelete(comm.GetList().Where(d => d.PTTID != "0100").Select(d => d.Id).ToList()));
        Assert.Single(comm.GetList());
        comm.OnSave(new C3_DevicesCommGroup { PTTID = "0215", GroupID = "02" });
        // A full Delete removes the saved device but keeps the seeded control device.
        Assert.True(comm.Delete());
        Assert.Equal("0100", comm.GetList().Single().PTTID);
    }

    [Fact]
    public void Tasks_ProgressSearch_ReportUpdates_AndUnfinishedPublishesBecomeInterrupted()
    {
        var log = new SystemLogServices(new SystemLogRepository(db));
        var tasks = new TaskMgtServices(new TaskMgtRepository(db), log);
        // Three tasks are saved, covering the 下发中 state, Accepted, and one with no progress set.
        Assert.Equal(3, tasks.OnBatchSave(new List<C3_TaskMgt>
        {
            new() { TaskName = "Pump", SerialNumber = "2612130001", PTTID = "0215", ExecEquipmentName = "Pump A", TaskProjgress = TaskProgressEnum.下发中 },
            new() { TaskName = "Gate", SerialNumber = "2612130002", PTTID = "0301", TaskProjgress = TaskProgressEnum.Accepted },
            new() { TaskName = "Draft" },
        }));
        // TaskProjgressVal "0" selects only the task saved without a progress value, and "2"
        // selects only the Accepted one.
        Assert.Equal("Draft", tasks.GetList(new TaskMgtSearchModel { TaskProjgressVal = "0" }).Single().TaskName);
        Assert.Equal("Gate", tasks.GetList(new TaskMgtSearchModel { TaskProjgressVal = "2" }).Single().TaskName);
        Assert.Null(tasks.GetItemFromTaskNo("2612139999"));

        // For "Progress", a task still in 下发中 becomes 下发失败 while the Accepted one is untouched.
        // One log entry is written whose text has the task.* placeholders replaced by that task's
        // values, giving "Pump on Pump A (0215)".
        tasks.OnDisposeData3("Progress", "task.TaskName on task.ExecEquipmentName (task.PTTID)");
        Assert.Equal(TaskProgressEnum.下发失败, tasks.GetItemFromTaskNo("2612130001").TaskProjgress);
        Assert.Equal(TaskProgressEnum.Accepted, tasks.GetItemFromTaskNo("2612130002").TaskProjgress);
        Assert.Equal("Pump on Pump A (0215)", log.GetList().Single().ItemDesciption);

        // a device report moves the task on; the same state again changes nothing
        var report = new C3_TaskMgt { SerialNumber = "2612130002", TaskProjgress = TaskProgressEnum.Completed };
        // A report is matched to its task by SerialNumber. The method returns true only when the
        // progress actually changes, so the identical second report returns false.
        Assert.True(tasks.OnDisposeData(report));
        Assert.False(tasks.OnDisposeData(report));
        Assert.Equal(TaskProgressEnum.Completed, tasks.GetItemFromTaskNo("2612130002").TaskProjgress);

        // As with devices, an empty id list reports false.
        Assert.False(tasks.BatchDelete(new List<int>()));
        Assert.True(tasks.BatchDelete(tasks.GetList().Select(t => t.Id).ToList()));
        Assert.Empty(tasks.GetList());
    }

    [Fact]
    public void Templates_KeepTheirPriority_AndSearchIgnoresCase()
    {
        var templates = new TemplateTaskMgtServices(new TemplateTaskMgtRepository(db));
        templates.OnSave(new C3_TaskMgtTemplate { TaskName = "Inspect", Priority = 2 });
        templates.OnSave(new C3_TaskMgtTemplate { TaskName = "Clean", Priority = 1 });
        // A template with no name is still stored, and sorts last by its priority 3.
        templates.OnSave(new C3_TaskMgtTemplate { Priority = 3 });
        Assert.Equal(new[] { "Clean", "Inspect", null }, templates.GetList().OrderBy(t => t.Priority).Select(t => t.TaskName));
        // Search by name is case-insensitive and partial.
        var found = templates.GetList(new TemplateTaskMgtSearchModel { TaskName = "INSP" }).Single();
        found.Priority = 5;
        // Saving an item that already has an Id updates it in place, so GetItem by that Id sees
        // priority 5.
        templates.OnSave(found);
        Assert.Equal(5, templates.GetItem(found.Id).Priority);
        Assert.True(templates.Delete(found.Id));
        // After deletion GetItem returns an empty item rather than null, so the test checks its
        // TaskName.
        Assert.Null(templates.GetItem(found.Id).TaskName);
    }

    [Fact]
    public void SystemLog_EntriesAreStamped_AndCleared()
    {
        var log = new SystemLogServices(new SystemLogRepository(db));
        // Taken one second early to give the stamp a second of slack below.
        var before = DateTime.Now.AddSeconds(-1);
        Assert.True(log.Info("Login", "ok"));
        Assert.True(log.Info("Delete", "task"));
        // GetList returns entries in insertion order here, so the first one is the "Login" entry.
        var first = log.GetList().First();
        Assert.Equal(("Login", "ok"), (first.ItemType, first.ItemDesciption));
        Assert.InRange(first.UpdateTime.Value, before, DateTime.Now);
        Assert.True(log.Delete(first.Id));
        Assert.Single(log.GetList());
        // Delete with no id clears all remaining entries.
        Assert.True(log.Delete());
        Assert.Empty(log.GetList());
    }

    [Fact]
    public void AppPassword_SavedOncePerMachine_AndResetToTheDefault()
    {
        var pwd = new PasswordServices(new PasswordRepository(db));
        // With nothing stored for "C3", the password reads as an empty string.
        Assert.Equal("", pwd.GetPasswordStr("C3"));
        pwd.InitPassword("C3"); // nothing stored yet: nothing happens
        // The first save passes an empty old password. The second save passes the current one, and
        // the two saves leave a single row for "C3".
        pwd.Save("C3", "", "12345678");
        pwd.Save("C3", "12345678", "secret99");
        Assert.Single(pwd.GetList());
        Assert.Equal("secret99", pwd.GetPasswordStr("C3"));
        // With a row present, InitPassword sets both the password and the old password to
        // "12345678".
        pwd.InitPassword("C3");
        var item = pwd.GetItem("C3");
        Assert.Equal(("12345678", "12345678"), (item.password, item.oldpassword));
    }

    [Fact]
    public void DatabasePassword_KeptBesideTheDatabase_OpensItAndNothingElseDoes()
    {
        // A separate store file, distinct from the shared context, that holds the database
        // password and path; it is empty at first.
        var store = new SystemPasswordRepository(Path.Combine(dir, "pwd.db"));
        Assert.Null(store.GetItem());
        string password = DatabaseHelper.GenerateSecurePassword(50);
        Assert.Matches("^[A-Za-z0-9]{50}$", password);
        store.Insert(new SystemPwdObj { SyatemName = "C3", Password = "old" });
        // DeleteAll before inserting leaves a single row, which GetItem then returns.
        store.DeleteAll();
        store.Insert(new SystemPwdObj { SyatemName = "C3", Password = password, DatabasePath = Path.Combine(dir, "app.db") });
        var saved = store.GetItem();
        using (var app = new LiteDbContext(saved.DatabasePath, saved.Password))
            app.SystemLogs.Insert(new C3_SystemLog { ItemType = "x" });
        // Reopening with the saved password sees the entry written by the first context.
        using (var again = new LiteDbContext(saved.DatabasePath, saved.Password))
            Assert.Equal(1, again.SystemLogs.Count());
        // Opening the same file with a different password throws.
        Assert.ThrowsAny<Exception>(() => new LiteDbContext(saved.DatabasePath, "wrong"));

        string priv = Path.Combine(dir, "private_key.pem"), pub = Path.Combine(dir, "public_key.pem"), enc = Path.Combine(dir, "encrypted_data.pem");
        RsaHelper.GenerateKeyPair(priv, pub);
        // The password is RSA-encrypted with the public key into a PEM file; the lines below
        // decrypt it with the private key using OAEP with SHA-256 to prove the round trip.
        RsaHelper.EncryptAndSaveToPem(password, pub, enc);
        using var rsa = RSA.Create();
        rsa.ImportFromPem(File.ReadAllText(priv));
        var fields = PemEncoding.Find(File.ReadAllText(enc));
        // PemEncoding.Find gives the range of the base64 body, which is sliced out of the text and
        // decoded into the ciphertext.
        var data = Convert.FromBase64String(File.ReadAllText(enc)[fields.Base64Data]);
        Assert.Equal(password, Encoding.UTF8.GetString(rsa.Decrypt(data, RSAEncryptionPadding.OaepSHA256)));
    }

    [Fact]
    public void Users_GetNumberedIds_ForLookupUpdateAndDelete()
    {
        var users = new UserService(new UserRepository(db));
        users.Create("Ann", "ann@example.com");
        users.Create("Bob", "bob@example.com");
        // Ids are numbered from 1 in creation order, so 2 is the second user created.
        Assert.Equal("Bob", users.Get(2).Name);
        users.Update(2, "Bobby", "b@example.com");
        Assert.Equal(("Bobby", "b@example.com"), (users.Get(2).Name, users.Get(2).Email));
        // Deleting id 1 leaves only the updated second user.
        users.Delete(1);
        Assert.Equal(new[] { "Bobby" }, users.GetAll().Select(u => u.Name));
    }
}
