/*
 * Runs a batch of simulated fights and writes the results to CSV files. It loads BotSettings.json
 * from the folder above the data folder and builds six unit arrays and six weapon arrays per side.
 * A BotCombinator turns these into combinations and precomputes unit data, and a BotGenerator
 * component reports the finished combination list through an event. Every combination is then
 * fought in parallel, and each result is written to fight.csv and cats.csv under a shared lock.
 * The stages are chained with DelayedCall, and each is timed by its own stopwatch that feeds a UI
 * label.
 */
using DG.Tweening;
using DalleMex.FightCore;
using DalleMex.Game;
using DalleMex.Presentation;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class Bot : Behaviour
{
    private const bool USE_SINGLE_THREADED = false;

    [Header( "UI" )]
    public TextMeshProUGUI MainText;
    public TextMeshProUGUI LoadingSettings;
    public TextMeshProUGUI PreparingData;
    public TextMeshProUGUI GeneratingCombinations;
    public TextMeshProUGUI Fights;
    
    /// <summary>
    /// Seconds LoadBotSettings waits for the settings file; it is compared against the loading
    /// stopwatch's TotalSeconds.
    /// </summary>
    private const int MaxWaitTime = 20;

    private BotSettings _botSettings;
    private List<string[]> _left;
    private List<string[]> _right;
    private List<string[]> _leftWeapons;
    private List<string[]> _rightWeapons;

    private BotCombinator _botCombinator;
    
    private readonly Stopwatch _stopwatchLoadingSettings = new Stopwatch();
    private readonly Stopwatch _stopwatchDataPrepare = new Stopwatch();
    private readonly Stopwatch _stopwatchCombinationsGeneration = new Stopwatch();
    private readonly Stopwatch _stopwatchFightsPreparation = new Stopwatch();

    private List<BotCombination> _listCombinations;
    private Dictionary<string, UnitData> _unitDatas;

    StreamWriter streamWriterFights;
    StreamWriter streamWriterCats;

    /// <summary>
    /// Parallel.For runs Fight on worker threads, and they all write to the same two StreamWriters.
    /// The write lock in SaveResults lets one thread write at a time. With NoRecursion, a thread
    /// that tries to enter the lock again while holding it gets an exception.
    /// </summary>
    System.Threading.ReaderWriterLockSlim _lock = new System.Threading.ReaderWriterLockSlim(System.Threading.LockRecursionPolicy.NoRecursion);
    
    private void Start()
    {
        // Waits half a second before loading settings; later stages in the chain are spaced by 0.1
        // s.
        DelayedCall.To( DelayedStart, 0.5f );
        
        MainText.text = "Bot Started";
    }
    
    private void DelayedStart()
    {
        StartCoroutine( LoadBotSettings() );
    }

    private IEnumerator LoadBotSettings()
    {
        _stopwatchLoadingSettings.Reset();
        _stopwatchLoadingSettings.Start();
        
        // "/../" climbs from the data folder to its parent, so the file sits beside the data
        // folder.
        string path = Application.dataPath+"/../BotSettings.json";

        var www = new WWW( "file://" + path );
        
        // Polled once per frame. If loading is still unfinished after MaxWaitTime seconds, the
        // throw ends the coroutine and the rest of the chain never runs.
        while ( !www.isDone )
        {
            if ( _stopwatchLoadingSettings.Elapsed.TotalSeconds >= MaxWaitTime )
            {
                throw new Exception( "Unable to load: "+ path );
            }
            
            yield return null;
        }
        
        var jsonString = www.text;
        // JsonUtility fills BotSettings fields whose names match JSON keys; fields absent from the
        // file keep their defaults.
        _botSettings = JsonUtility.FromJson<BotSettings>(jsonString);
        
        _stopwatchLoadingSettings.Stop();
        LoadingSettings.text = "Loading Settings: "+_stopwatchLoadingSettings.ElapsedMilliseconds+"ms";
        
        DelayedCall.To( PrepareData, 0.1f );    
    }
    
    private void PrepareData()
    {
        _stopwatchDataPrepare.Reset();
        _stopwatchDataPrepare.Start();
        
        // Each side is a fixed list of six settings arrays, taken in the order 1 through 6.
        _left = new List<string[]>{ _botSettings.Left1, _botSettings.Left2, _botSettings.Left3, _botSettings.Left4, _botSettings.Left5, _botSettings.Left6 };
        _right = new List<string[]>{ _botSettings.Right1, _botSettings.Right2, _botSettings.Right3, _botSettings.Right4, _botSettings.Right5, _botSettings.Right6 };
        
        _leftWeapons = new List<string[]>{ _botSettings.LeftWeapon1, _botSettings.LeftWeapon2, _botSettings.LeftWeapon3, _botSettings.LeftWeapon4, _botSettings.LeftWeapon5, _botSettings.LeftWeapon6 };
        _rightWeapons = new List<string[]>{ _botSettings.RightWeapon1, _botSettings.RightWeapon2, _botSettings.RightWeapon3, _botSettings.RightWeapon4, _botSettings.RightWeapon5, _botSettings.RightWeapon6 };

        _botCombinator = new BotCombinator( DefinitionsModel );
        _botCombinator.Init( _left, _right, _leftWeapons, _rightWeapons, _botSettings.LeftLevel, _botSettings.RightLevel, _botSettings.WeaponLevel );

        // Unit data is precomputed with LeftLevel only. The dictionary is passed unchanged into
        // every BotFight.
        _unitDatas = _botCombinator.PrecalculateUnitDatas( _botSettings.LeftLevel, PresentationContext );
        
        _stopwatchDataPrepare.Stop();
        PreparingData.text = "Preparing Data: "+_stopwatchDataPrepare.ElapsedMilliseconds+"ms";
        
        DelayedCall.To( CreateCombinations, 0.1f );   
    }

    private void CreateCombinations()
    {
        _stopwatchCombinationsGeneration.Reset();
        _stopwatchCombinationsGeneration.Start();
        
        // The generator is attached to this GameObject, and its result comes back through
        // CombinationsCreated. The stopwatch is stopped in OnCombinationsCreated, so the measured
        // time covers the generator's whole run, even if that spans several frames.
        var botGenerator = gameObject.AddComponent<BotGenerator>();
        botGenerator.CombinationsCreated.AddOnce( OnCombinationsCreated );
        botGenerator.Init( _botCombinator.Combinations, _botSettings.TotalCombinations, PresentationContext, _botCombinator );
    }

    private void OnCombinationsCreated( List<BotCombination> list )
    {
        _stopwatchCombinationsGeneration.Stop();
        _listCombinations = list;
        GeneratingCombinations.text = "Generating Combinations: "+_stopwatchCombinationsGeneration.ElapsedMilliseconds+"ms";
        Fights.text = "Fights Preparation: ";
        
        DelayedCall.To( DoFights, 0.1f );   
    }

    private void DoFights()
    {
        _stopwatchFightsPreparation.Reset();
        _stopwatchFightsPreparation.Start();

        OpenFileStreams();

        // Parallel.For returns only after every index from 0 to TotalCombinations-1 has finished,
        // so OnFightsCompleted closes the files after all rows are written. _listCombinations must
        // hold at least TotalCombinations entries, or the indexer throws.
        Parallel.For( 0, _botSettings.TotalCombinations, Fight );
        
        OnFightsCompleted();
    }

    private IEnumerator FightEnumberator()
    {
        for ( int i = 0; i < _botSettings.TotalCombinations; i++ )
        {
            Fight( i );

            yield return null;
        }
        
        OnFightsCompleted();
    }

    /// <summary>
    /// Each call builds its own BotFight; the combination list, the definitions and the unit data
    /// are shared by all threads here.
    /// </summary>
    private void Fight( int index )
    {
        var botFight = new BotFight();
        botFight.Init( index, _listCombinations[ index ], DefinitionsModel, PresentationContext, _unitDatas );
        botFight.Calculate();
        
        botFight.PrepareResults();
        
        SaveResults( botFight );
    }

    private void SaveResults( BotFight botFight )
    {
        // Both files are written inside one lock, so a fight's row and its cat rows reach their
        // files without rows from other fights in between.
        _lock.EnterWriteLock();
        
        streamWriterFights.WriteLine( botFight.FightCsvLine );
        // Flushing after every line puts each row on disk as soon as it is produced.
        streamWriterFights.Flush();

        var stringList = botFight.CatCsvLines;
        
        for ( int i = 0; i < stringList.Length; i++ )
        {
            streamWriterCats.WriteLine( stringList[ i ] );
            streamWriterCats.Flush();
        }
        
        _lock.ExitWriteLock();
    }

    /// <summary>
    /// File.CreateText replaces any existing file. The header lines are written first so every
    /// result row follows them.
    /// </summary>
    private void OpenFileStreams()
    {
        var filePath = Application.dataPath+"/../fight.csv";
        
        var text = string.Empty;
        text += "fight_id,seed_id,hero_won,fight_duration";
        
        streamWriterFights = File.CreateText(filePath);
        streamWriterFights.WriteLine( text );
        streamWriterFights.Flush();
        
        var filePath2 = Application.dataPath+"/../cats.csv";
        
        var text2 = string.Empty;
        text2 += "fight_id,hero_squad,position,cat_id,cat_level,weapon_id,weapon_level,hp_left";
        
        streamWriterCats = File.CreateText(filePath2);
        streamWriterCats.WriteLine( text2 );
        streamWriterCats.Flush();
    }
    
    private void CloseFileStreams()
    {
        streamWriterFights.Close();
        streamWriterCats.Close();
    }

    private void OnFightsCompleted()
    {
        // The writers are closed before the labels update; Close also flushes anything still
        // buffered.
        CloseFileStreams();
        
        MainText.text += "\nBot Finished";
        Fights.text = "Fights: "+_stopwatchFightsPreparation.ElapsedMilliseconds+"ms";

        // Debug.Break pauses playback in the editor.
        Debug.Break();
    }

}
