/*
 * Shows snackbar messages through the PopupService one at a time, with a native message box as
 * fallback. Construction starts an unawaited initialization that waits 100 ms, marks the service
 * ready and drains messages queued meanwhile. Once the service is ready, each Show call enqueues a
 * request and runs the drain loop, and a shared flag keeps that loop to one running instance. When
 * the caller has no message loop, the loop hands each snackbar to the first open form's thread. If
 * that fails, it shows a MessageBox or writes to the console. ShowMsgInfo skips all of this.
 */
using System;
using System.Threading.Tasks;
using BlazorComponent;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Mxl.Blazor;
using System.Collections.Concurrent;
using System.Windows.Forms;

namespace WorkOrder.Core
{
    public class MessageService : IDisposable
    {
        private readonly PopupService _popupService;
        private readonly IJSRuntime _jsRuntime;
        private readonly NavigationManager _navigationManager;
        private readonly ConcurrentQueue<SnackbarRequest> _messageQueue = new();
        private bool _isProcessing;
        private bool _isInitialized;

        // 默认超时时间（毫秒）
        public int DefaultTimeout { get; set; } = 2000;
        // 默认是否可关闭
        public bool DefaultCloseable { get; set; }

        public MessageService(
            PopupService popupService,
            IJSRuntime jsRuntime,
            NavigationManager navigationManager)
        {
            _popupService = popupService;
            _jsRuntime = jsRuntime;
            _navigationManager = navigationManager;

            Initialize();
        }

        /// <summary>
        /// Runs as async void from the constructor, so nothing awaits it, and the catch keeps an
        /// exception from escaping it.
        /// </summary>
        private async void Initialize()
        {
            try
            {
                // 延迟初始化，确保UI组件就绪
                await Task.Delay(100);
                _isInitialized = true;

                // 输出初始化成功信息
                Console.WriteLine("MessageService 初始化完成");

                // 处理启动时的积压消息
                _ = ProcessQueueAsync();
            }
            catch (Exception ex)
            {
                Console.WriteLine($"初始化失败: {ex.Message}");
            }
        }

        /// <summary>
        /// 显示消息提示
        /// </summary>
        public async Task Show(string content, BlazorComponent.AlertTypes type)
        {
            // Reads DefaultTimeout and DefaultCloseable at call time, which are 2000 ms and not
            // closeable unless changed.
            await Show(content, type, DefaultTimeout, DefaultCloseable);
        }

        /// <summary>
        /// 显示消息提示（带超时和可关闭选项）
        /// </summary>
        public async Task Show(
            string content,
            BlazorComponent.AlertTypes type,
            int timeout,
            bool closeable)
        {
            // 如果服务未初始化，消息先排队
            if (!_isInitialized)
            {
                // The returned Task completes here without showing anything, and the message
                // appears only when Initialize drains the queue.
                Console.WriteLine("服务未初始化，消息将被排队");
                _messageQueue.Enqueue(new SnackbarRequest(content, type, timeout, closeable));
                return;
            }

            try
            {
                _messageQueue.Enqueue(new SnackbarRequest(content, type, timeout, closeable));
                // When a drain is already running this returns at once, so awaiting Show does not
                // mean the message has been shown, because the running loop shows it later.
                await ProcessQueueAsync();
            }
            catch (Exception ex)
            {
                Console.WriteLine($"消息排队错误: {ex.Message}");
                await ShowFallback(content, type);
            }
        }

        /// <summary>
        /// 处理消息队列
        /// </summary>
        private async Task ProcessQueueAsync()
        {
            // The loop below dequeues until the queue is empty, so messages added while it runs
            // are still shown by the first caller.
            if (_isProcessing) return;

            _isProcessing = true;

            try
            {
                while (_messageQueue.TryDequeue(out var request))
                {
                    try
                    {
                        // 确保在正确的线程上执行UI操作
                        await EnsureUIThread();

                        // 将消息加入队列显示
                        Func<Task> enqueue = () => _popupService.EnqueueSnackbarAsync(
                            request.Content,
                            request.Type,
                            request.Closeable,
                            request.Timeout);
                        // With a message loop on this thread the snackbar is queued directly;
                        // otherwise Invoke runs it on the first open form's thread. With no open
                        // form, indexing OpenForms throws ArgumentOutOfRangeException, which is
                        // caught below.
                        await (Application.MessageLoop ? enqueue() : Application.OpenForms[0].Invoke<Task>(enqueue));

                        await Task.Delay(50); // 防止UI元素冲突
                    }
                    catch (ArgumentOutOfRangeException ex)
                    {
                        // 特定处理列表索引越界错误
                        Console.WriteLine($"索引越界错误: {ex.Message}");
                        // 使用回退机制
                        await ShowFallback(request.Content, request.Type);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine($"处理消息错误: {ex.Message}");
                        // 使用回退机制
                        await ShowFallback(request.Content, request.Type);
                    }
                }
            }
            finally
            {
                // Cleared even after an exception so that a later Show can start a new drain.
                _isProcessing = false;
            }
        }

        /// <summary>
        /// 确保在UI线程上执行
        /// </summary>
        private async Task EnsureUIThread()
        {
            if (!Application.MessageLoop)
            {
                // Blocks until the first open form's thread has run an empty delegate, and with no
                // open form this throws, which ProcessQueueAsync catches per message.
                await Application.OpenForms[0].Invoke<Task>(async () =>
                {
                    // 空操作仅用于确保线程同步
                });
            }
        }

        /// <summary>
        /// 回退机制 - 使用系统原生方式显示消息
        /// </summary>
        private async Task ShowFallback(string content, BlazorComponent.AlertTypes type)
        {
            try
            {
                // 映射到MessageBox图标
                var icon = type switch
                {
                    BlazorComponent.AlertTypes.Error => MessageBoxIcon.Error,
                    BlazorComponent.AlertTypes.Warning => MessageBoxIcon.Warning,
                    BlazorComponent.AlertTypes.Success => MessageBoxIcon.Information,
                    _ => MessageBoxIcon.Information
                };

                // The call is modal, so the drain loop waits until OK is clicked. The caption is
                // the enum name, and Success or any unlisted type gets the Information icon.
                MessageBox.Show(
                    content,
                    type.ToString(),
                    MessageBoxButtons.OK,
                    icon
                );
            }
            catch
            {
                // 最终回退 - 控制台输出
                Console.WriteLine($"[{type}] {content}");
            }
        }

        public void Dispose()
        {
            // Drops only pending requests, and a snackbar already handed to PopupService is
            // unaffected.
            _messageQueue.Clear();
        }

        // 消息请求记录
        private record SnackbarRequest(string Content, BlazorComponent.AlertTypes Type, int Timeout, bool Closeable);

        /// <summary>
        ///  显示消息提示
        /// </summary>
        /// <param name="content">内容</param>
        /// <param name="type">类型</param>
        /// <param name="timeout">超时时间</param>
        /// <param name="closeable">是否可关闭</param>
        public async Task ShowMsgInfo(string content, AlertTypes type, int timeout = 1000, bool closeable = false)
        {
            // Bypasses the queue, the readiness check, thread marshalling and the fallback, and
            // defaults to 1000 ms rather than DefaultTimeout.
            await this._popupService.EnqueueSnackbarAsync(content, type, closeable, timeout: timeout);
        }
    }
}
