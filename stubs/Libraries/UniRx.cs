// Stand-in for UniRx: the app's pause stream (fed by the host) and a web request that is a real HTTP GET,
// answered within the frame that asks.
using System;
using System.Net.Http;
using UnityEngine;

namespace UniRx
{
    sealed class AnonymousObservable<T> : IObservable<T>
    {
        readonly Action<IObserver<T>> subscribe;
        public AnonymousObservable(Action<IObserver<T>> subscribe) => this.subscribe = subscribe;

        public IDisposable Subscribe(IObserver<T> observer)
        {
            subscribe(observer);
            // Returns null, unlike UniRx, which returns a disposable subscription, so a caller
            // here cannot unsubscribe.
            return null;
        }
    }

    sealed class Observer<T> : IObserver<T>
    {
        readonly Action<T> onNext;
        readonly Action<Exception> onError;

        public Observer(Action<T> onNext, Action<Exception> onError)
        {
            this.onNext = onNext;
            this.onError = onError;
        }

        public void OnNext(T value) => onNext(value);
        public void OnError(Exception error) => onError(error);
        public void OnCompleted() { }
    }

    public static class Observable
    {
        public static IObservable<bool> EveryApplicationPause() =>
            new AnonymousObservable<bool>(observer => Engine.paused += observer.OnNext);
    }

    public static class ObservableWWW
    {
        static readonly HttpClient client = new HttpClient();

        public static IObservable<string> Get(string url) => new AnonymousObservable<string>(observer =>
        {
            string body;
            try
            {
                // Blocks until the response arrives, whereas UniRx's ObservableWWW returns at once
                // and reports the response later.
                body = client.GetStringAsync(url).GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                observer.OnError(e);
                return;
            }
            observer.OnNext(body);
        });
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) =>
            source.Subscribe(onNext, e => throw e);

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError) =>
            source.Subscribe(new Observer<T>(onNext, onError));
    }
}
