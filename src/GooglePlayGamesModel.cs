/*
 * Signs the player in to Google Play Games, reads the player's ID token, stores it in
 * GoogleTokenStorage and reports the outcome as a GoogleLoginProcessedEvent. Start configures and
 * activates the platform, then tries a silent sign-in. A silent attempt that fails or returns no
 * token falls back to an interactive one. If the interactive attempt succeeds without a token, a
 * coroutine polls for the token before DoGoogleLogin makes the final call. Logout events sign the
 * player out, and Dispose drops the coroutine starter and the event subscriptions.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using DalleMex.Common;
using DalleMex.CatsApplication;
using DalleMex.Libraries.Backend;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GooglePlayGamesModel : IDisposable, IGooglePlayGamesModel
{
    private readonly EventAggregator _eventAggregator;
    private readonly GoogleTokenStorage _googleTokenStorage;
    private readonly ILoginTokenStorage _loginTokenStorage;
    /// <summary>
    /// Not readonly, because Dispose clears it; the token-polling fallbacks need it to still be
    /// set.
    /// </summary>
    private ICoroutineStarter _coroutineStarter;
    
    public GooglePlayGamesModel(
        EventAggregator eventAggregator,
        GoogleTokenStorage googleTokenStorage,
        ILoginTokenStorage loginTokenStorage,
        ICoroutineStarter coroutineStarter
        )
    {
        _eventAggregator = eventAggregator;
        // These handlers are removed only in Dispose, so each instance must be disposed to detach
        // them.
        _eventAggregator.Register<GPGSLoginEvent>(OnGPGSLoginHandler);
        _eventAggregator.Register<GPGSLogoutEvent>(OnGPGSLogoutHandler);
        _googleTokenStorage = googleTokenStorage;
        _loginTokenStorage = loginTokenStorage;
        _coroutineStarter = coroutineStarter;
    }
    
    public void Dispose()
    {
        _coroutineStarter = null;
        _eventAggregator.Unregister<GPGSLoginEvent>(OnGPGSLoginHandler);
        _eventAggregator.Unregister<GPGSLogoutEvent>(OnGPGSLogoutHandler);
    }
    
    public void Start()
    {
        Log.Debug("GooglePlayGamesModel: Start");

        // Requesting an ID token lets GetIdToken return one after sign-in.
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()                
                .RequestServerAuthCode(false)
                .RequestIdToken()
                .Build();

        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.InitializeInstance(config);
        // Activate makes Play Games the active Social platform, which every cast of
        // Social.localUser to PlayGamesLocalUser in this class depends on.
        PlayGamesPlatform.Activate();
        // Starts silently; AuthCallback moves to an interactive attempt when needed.
        DoAuth(true);
    }
    
    /// <summary>
    /// Works through Social.localUser and completes in SocialAuthCallback. When the user is already
    /// authenticated, success is reported at once and no token is read or saved.
    /// </summary>
    private void Authenticate()
    {
        if (!PlayGamesPlatform.Instance.localUser.authenticated)
        {
            ILocalUser localUser = UnityEngine.Social.localUser;
            localUser.Authenticate(SocialAuthCallback);
        }
        else
        {
            Log.Debug("GooglePlayGamesModel: already logged");
            _eventAggregator.Trigger(new GoogleLoginProcessedEvent { Success = true });
        }
    }
    
    private void DoAuth(bool silent)
    {
        Log.Debug("GOOGLE start authenticate silent?=" + silent);
        
        // The lambda carries the silent flag into AuthCallback, so it knows whether an interactive
        // retry is still left.
        PlayGamesPlatform.Instance.Authenticate((bool success, string error) => AuthCallback(success, error, silent), silent);
    }

    private void SocialAuthCallback(bool success, string error)
    {
        if (!success)
        {
            Log.Debug("GooglePlayGamesModel: not logged");
            _eventAggregator.Trigger(new GoogleLoginProcessedEvent { Success = success, Error = error });
            return;
        }
        
        Log.Debug("GooglePlayGamesModel: logged");
        string token = GetPlayerIdToken();
        Log.Debug("GooglePlayGamesModel: token received = " + !string.IsNullOrEmpty(token));
        if (string.IsNullOrEmpty(token))
        {
            _coroutineStarter.StartCoroutine(WaitForTokens(DoGoogleLogin));
            return;
        }
        
        // The token is saved only when it differs from the stored one.
        if (_googleTokenStorage.GetGoogleToken() != token)
            _googleTokenStorage.SaveGoogleToken(token);
        
        _eventAggregator.Trigger(new GoogleLoginProcessedEvent { Success = success });
    }
    
    private void AuthCallback(bool success, string error, bool silent)
    {
        Log.Debug("GOOGLE Authenticate success=" + success + ", error=" + error + ", silent=" + silent);
        if (!success)
        {
            // A silent failure retries once interactively; an interactive failure is final and is
            // reported with its error.
            if (silent)
            {
                DoAuth(false);
            }
            else
            {
                _eventAggregator.Trigger(new GoogleLoginProcessedEvent { Success = success, Error = error });
            }
            return;
        }

        PlayGamesLocalUser user = (PlayGamesLocalUser)Social.localUser;
        string token = user.GetIdToken();
        if (string.IsNullOrEmpty(token))
        {
            // A silent sign-in without a token also moves to an interactive attempt; an
            // interactive one waits for the token instead.
            if (silent)
            {
                DoAuth(false);
            }
            else
            {
                _coroutineStarter.StartCoroutine(WaitForTokens(DoGoogleLogin));
            }
            return;
        }
        else
        {
            // Saved without comparing first, unlike in SocialAuthCallback.
            _googleTokenStorage.SaveGoogleToken(token);
            _eventAggregator.Trigger(new GoogleLoginProcessedEvent { Success = success });
        }
    }
    
    /// <summary>
    /// WaitForTokens calls this whether or not a token appeared, so this re-read decides between
    /// success and the "Unknown error" failure.
    /// </summary>
    private void DoGoogleLogin()
    {
        PlayGamesLocalUser user = (PlayGamesLocalUser)Social.localUser;
        string token = user.GetIdToken();
        if (string.IsNullOrEmpty(token))
        {
            Log.Warning("Very sad no token");
            _eventAggregator.Trigger(new GoogleLoginProcessedEvent { Success = false, Error = "Unknown error" });
            return;
        }

        _googleTokenStorage.SaveGoogleToken(token);
        _eventAggregator.Trigger(new GoogleLoginProcessedEvent { Success = true });
    }

    /// <summary>
    /// Returns an empty string when the cast fails, and SocialAuthCallback treats that like a
    /// missing token.
    /// </summary>
    private string GetPlayerIdToken()
    {
        try
        {
            return ((PlayGamesLocalUser) Social.localUser).GetIdToken();
        }
        catch
        {
            Log.Warning("Social.localUser nie je typu PlayGamesLocalUser");
        }

        return string.Empty;
    }
    
    /// <summary>
    /// Only logs the number of days since the player last played; nothing is returned or stored.
    /// </summary>
    public void GetPlayerStats()
    {
        ((PlayGamesLocalUser) Social.localUser).GetStats((rc,
            stats) =>
        {
            // Status codes at or below Success count as success here.
            if (rc <= CommonStatusCodes.Success)
            {
                if (stats.HasDaysSinceLastPlayed())
                {
                    Log.Debug("GooglePlayGamesModel: It has been " + stats.DaysSinceLastPlayed +
                                     " days");
                }
            }
        });
    }
    
    public void SignOut()
    {
        PlayGamesPlatform.Instance.SignOut();
    }

    #region Multiplayer fuctionality

    private void OnMatch(TurnBasedMatch match, bool shouldAutoLaunch)
    {
    }
    
    private void OnInvitation(Invitation invitation, bool shouldAutoAccept)
    {
    }
    #endregion
    
    #region Event handlers
    private void OnGPGSLoginHandler(GPGSLoginEvent evt)
    {
    }

    private void OnGPGSLogoutHandler(GPGSLogoutEvent evt)
    {
        // Signs the player out without raising any login event.
        PlayGamesPlatform.Instance.SignOut();
    }
    #endregion
    
    /// <summary>
    /// Polls up to 10 times, waiting 0.5 s after each empty read, so at most 5 s pass; a token
    /// found on the third check ends the loop after 1.0 s of waiting.
    /// </summary>
    private IEnumerator WaitForTokens(Action callback)
    {
        for (int i = 0; i < 10; i++)
        {
            PlayGamesLocalUser user = (PlayGamesLocalUser)Social.localUser;
            string idToken = user.GetIdToken();
            if (string.IsNullOrEmpty(idToken))
            {
                Log.Debug($"No token yet. Retry={i}");
                yield return new WaitForSeconds(0.5f);
                continue;
            }
            else
            {
                Log.Debug("Finally we got token.");
                break;
            }
        }

        // The callback runs whether the loop found a token or ran out of tries.
        callback();
    }
}
