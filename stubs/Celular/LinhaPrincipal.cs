// Phone stand-in: plays the phone's main (UI) thread. One thread runs the queued work in order under a
// SynchronizationContext that counts the async void handlers still running (OperationStarted and
// OperationCompleted) and, through the HTTP diagnostics, the web requests still under way, so that a
// step on the phone waits until what it started has finished, the app waits for the user, or nothing
// has happened for a while.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Celular
{
    internal sealed class LinhaPrincipal : SynchronizationContext
    {
        // Quiet time before a step counts as finished, and how long a step waits for work that hangs.
        private static readonly TimeSpan Calmaria = TimeSpan.FromMilliseconds(40);
        private static readonly TimeSpan LimiteOcioso = TimeSpan.FromSeconds(20);

        private readonly Queue<(SendOrPostCallback, object)> fila = new Queue<(SendOrPostCallback, object)>();
        private readonly object trava = new object();
        private readonly Thread thread;
        private bool executando;
        private int pendentes;
        private int esquecidos;
        private DateTime ultimaAtividade = DateTime.UtcNow;

        public LinhaPrincipal()
        {
            thread = new Thread(Laco) { IsBackground = true, Name = "main" };
            thread.Start();
            DiagnosticListener.AllListeners.Subscribe(new ObservadorHttp(this));
        }

        public bool EstaNela => Thread.CurrentThread == thread;

        /// <summary>Run on the main thread after each piece of work (the screen watches the pages).</summary>
        public Action AposCadaPasso { get; set; }

        /// <summary>True while an alert, action sheet or prompt waits for the user.</summary>
        public Func<bool> AguardaUsuario { get; set; }

        /// <summary>Receives what app code threw on the main thread.</summary>
        public Action<Exception> AoFalhar { get; set; }

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (trava)
            {
                fila.Enqueue((d, state));
                Atividade();
            }
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (EstaNela)
                d(state);
            else
                Executar(() => d(state), false);
        }

        public override void OperationStarted() => Contar(1);

        public override void OperationCompleted() => Contar(-1);

        public override SynchronizationContext CreateCopy() => this;

        /// <summary>Runs the action on the main thread and waits until it and what it started are done.</summary>
        public void Executar(Action acao, bool esperarTudo = true)
        {
            if (EstaNela)
            {
                acao();
                return;
            }
            int ocupadas = ThreadsOcupadas();
            Exception erro = null;
            bool feito = false;
            Post(_ =>
            {
                try { acao(); }
                catch (Exception e) { erro = e; }
                finally { feito = true; }
            }, null);
            lock (trava)
            {
                while (!feito || executando)
                    Monitor.Wait(trava, 10);
            }
            if (esperarTudo)
                Esperar(ocupadas);
            if (erro != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(erro).Throw();
        }

        /// <summary>Work still running from before (a previous test) is no longer waited for.</summary>
        public void Esquecer()
        {
            lock (trava)
                esquecidos = pendentes;
        }

        // Returns when the queue is empty and nothing started is still running (async void handlers,
        // HTTP requests, thread-pool work begun since the step started) or the user must answer,
        // after a short quiet time; or when nothing has happened for LimiteOcioso, after which the
        // work still running is no longer waited for.
        private void Esperar(int ocupadasAntes)
        {
            lock (trava)
            {
                while (true)
                {
                    var parado = DateTime.UtcNow - ultimaAtividade;
                    if (fila.Count == 0 && !executando)
                    {
                        esquecidos = Math.Min(esquecidos, pendentes);
                        bool livre = pendentes <= esquecidos && ThreadsOcupadas() <= ocupadasAntes && ThreadPool.PendingWorkItemCount == 0;
                        if ((livre || AguardaUsuario?.Invoke() == true) && parado >= Calmaria)
                            return;
                        if (parado >= LimiteOcioso)
                        {
                            esquecidos = pendentes;
                            return;
                        }
                    }
                    Monitor.Wait(trava, 10);
                }
            }
        }

        private static int ThreadsOcupadas()
        {
            ThreadPool.GetMaxThreads(out int maximo, out _);
            ThreadPool.GetAvailableThreads(out int livres, out _);
            return maximo - livres;
        }

        private void Contar(int n)
        {
            lock (trava)
            {
                pendentes += n;
                Atividade();
            }
        }

        private void Atividade()
        {
            ultimaAtividade = DateTime.UtcNow;
            Monitor.PulseAll(trava);
        }

        private void Laco()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                (SendOrPostCallback acao, object estado) item;
                lock (trava)
                {
                    while (fila.Count == 0)
                        Monitor.Wait(trava);
                    item = fila.Dequeue();
                    executando = true;
                }
                try
                {
                    item.acao(item.estado);
                }
                catch (Exception e)
                {
                    AoFalhar?.Invoke(e);
                }
                try
                {
                    AposCadaPasso?.Invoke();
                }
                catch (Exception e)
                {
                    AoFalhar?.Invoke(e);
                }
                lock (trava)
                {
                    executando = false;
                    Atividade();
                }
            }
        }

        // Counts the requests of every HttpClient in the process while they are under way.
        private sealed class ObservadorHttp : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
        {
            private readonly LinhaPrincipal linha;

            public ObservadorHttp(LinhaPrincipal linha) => this.linha = linha;

            public void OnNext(DiagnosticListener ouvinte)
            {
                if (ouvinte.Name == "HttpHandlerDiagnosticListener")
                    ouvinte.Subscribe(this);
            }

            public void OnNext(KeyValuePair<string, object> evento)
            {
                if (evento.Key == "System.Net.Http.HttpRequestOut.Start")
                    linha.Contar(1);
                else if (evento.Key == "System.Net.Http.HttpRequestOut.Stop")
                    linha.Contar(-1);
            }

            public void OnCompleted()
            {
            }

            public void OnError(Exception error)
            {
            }
        }
    }
}
