/*
 * Runs the in-game screen. InitGame builds a GameBoard and three parallel grids of per-square data
 * sources (number text, base colour, power-up effect), each indexed by the square's grid position,
 * and stores them on the menu's data source. Each frame, Update first runs a pre-game countdown,
 * then UpdateGame ticks the board, pushes timer, score and sum to the UI, reads mouse and touch
 * input, and ends the game when time reaches zero. Dragging or clicking squares feeds
 * OnSquareEnter, and lifting the finger scores the chain in FingerLifted, after which
 * RefreshBoardNumbers redraws the squares the board flagged. The board calls back through
 * PowerUpAdded, PowerUpUsed and BoardMultiplierAdded to swap number and power-up visuals.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;



public class GamescreenOverlord : MenuHandler, IBoardEventListener
{
    //the board logic this scene/menu controls
    private GameBoard board;
    /// <summary>
    /// Must be assigned before the menu loads, because InitGame reads it for the board, the
    /// pre-countdown and, through ResizeGrid, the grid size.
    /// </summary>
    [HideInInspector] public GameBoardData boardData;
    
    /// <summary>
    /// The three grids get one entry per board square, appended in the same loop, so entry i in
    /// each refers to the same square; every lookup uses Square.GridPosition as that index.
    /// </summary>
    private GridLayoutData numberGrid;
    private GridLayoutData baseGrid;
    private GridLayoutData effectGrid;

    public GameObject textShrinkPrefab;
    /// <summary>
    /// Spawned on the first multiplier event and destroyed by RestartGame, so the next multiplier
    /// in a new game spawns a fresh one.
    /// </summary>
    private GameObject boardMultiplier;
    
    /// <summary>
    /// False while the starting countdown runs; it gates UpdateGame, shuffling and scoring on
    /// finger lift.
    /// </summary>
    private bool gameIsReady;

    //if this is true, we are holding or have held a finger down on the screen
    public bool MouseDown { get; set; }
    /// <summary>
    /// Set from Input.touchCount in every UpdateInput; its change from true to false is what
    /// triggers FingerLifted for touch.
    /// </summary>
    public bool FingerOnScreen { get; set; }

    /// <summary>
    /// Found lazily on the first pause request; while it is null the game is treated as not paused
    /// everywhere.
    /// </summary>
    private PauseMenu pauseMenu;
    
    /// <summary>
    /// Set once GameOver has run, so the zero-time check in UpdateGame does not fire again on later
    /// frames.
    /// </summary>
    private bool isGameOver;
    
    /// <summary>
    /// Filled by an async callback in InitGame and null until that callback runs; FingerLifted
    /// instantiates it for each score bubble.
    /// </summary>
    private DynamicDataSource scoreBubbleSource;

    /// <summary>
    /// Also filled asynchronously; PowerUpAdded reads sprites from it when a power-up cell is
    /// shown.
    /// </summary>
    private PowerUpTable pupTable;
    /// <summary>
    /// Makes sure the multiplier object is triggered only once per game; RestartGame clears it.
    /// </summary>
    private bool createdMultiplier;
    
    //this screen is to be banner though
    private BannerBodger topThingBodger = new BannerBodger();
    private BannerBodger scoreTimeBodger = new BannerBodger();


    /// <summary>
    /// Tracks whether the countdown sound and emergency timer style are on, so UpdateGame switches
    /// them only when crossing the threshold, not on every frame.
    /// </summary>
    bool wasInEmergencyZone;
    /// <summary>
    /// Limits power-up audio to one clip per chain; FingerLifted clears it.
    /// </summary>
    bool hasPlayedPowerUpSound;

    /// <summary>
    /// Seconds of unpaused play since start or restart; it drives the coin reward and the end-game
    /// analytics.
    /// </summary>
    float boardTimer = 0f;
    /// <summary>
    /// Seconds left in the pre-game countdown; while it is above zero, Update shows the countdown
    /// instead of running the game.
    /// </summary>
    float startingCountdown = 0f;

    GameObject timerBar;

    /// <summary>
    /// Read once during setup, so ownership that changes mid-game only affects the reward of a
    /// later game.
    /// </summary>
    bool coinDoublerActive;

    /// <summary>
    /// Game setup runs only after the base menu load step has finished.
    /// </summary>
    protected override void MenuLoaded(GameObject menu)
    {
        base.MenuLoaded(menu);
        InitGame();
    }

    //loads the game creation screen
    protected virtual void InitGame()
    {
        //spawn a game board
        board = new GameBoard(boardData, PlayerDataManager.Instance.highScore);
        // Registering lets the board call PowerUpAdded, PowerUpUsed and BoardMultiplierAdded on
        // this screen.
        board.AddListener(this);

        //put stuff onto the ddf template thing
        SkadiData scoreDDF = mainMenuDDS.GetData<ScriptableObject>("ScoreBubbleDDS") as SkadiData;
        // The asset arrives asynchronously, so scoreBubbleSource stays null until this callback
        // runs.
        scoreDDF.SetAssetAsync<DynamicDataSource>((o) => { scoreBubbleSource = o; });
        
        SkadiData powerUpTableDDF = mainMenuDDS.GetData<ScriptableObject>("PowerUpTable") as SkadiData;
        powerUpTableDDF.SetAssetAsync<PowerUpTable>((o) => { pupTable = o; });

        // The board must exist first, since CreateGrid makes one grid entry for each of its
        // squares.
        CreateGrid();        

        // Bound after CreateGrid has stored the squares, bases and effects data on mainMenuDDS.
        dsp.SetSource(mainMenuDDS);

        //set up coin / shells shennanigans
        PlayerDataManager.Instance.currencyToEarn = 0;

        //start getting an interstitial ready
        AdManager.Instance.RequestInterstitial();

        AudioManager.Instance.StopAmbientTrack();
        AudioManager.Instance.Play2DAudioOnSourcePool("START_COUNTDOWN");

        coinDoublerActive = PlayerDataManager.Instance.OwnsCoinDoubler;

        timerBar = dsp.GetObjectWithSourceField("timer_base");

        // The first countdown uses the preCountdown field; later restarts call GetPreCountdown
        // instead.
        startingCountdown = boardData.preCountdown;
    }

    #region Grid layout

    /// <summary>
    /// Builds the data for each grid cell, not the board squares themselves; the objects behind
    /// each entry are created by the provider from the prefab.
    /// </summary>
    private void CreateGrid()
    {
        //loop through the sqaures and spawn an art piece representing it. this is NOT the actual square
        //this version takes in the whole grid object to be populated rather than referencing it itself
        numberGrid = new GridLayoutData();
        numberGrid.prefab = mainMenuDDS.GetData<SkadiPrefab>("Gameboard_Number") as SkadiPrefab;

        baseGrid = new GridLayoutData();
        baseGrid.prefab = mainMenuDDS.GetData<SkadiPrefab>("Gameboard_Base") as SkadiPrefab;

        effectGrid = new GridLayoutData();
        effectGrid.prefab = mainMenuDDS.GetData<SkadiPrefab>("Gameboard_Effect") as SkadiPrefab;



        // One entry is appended to each grid per square, in square order, which keeps the three
        // lists aligned by index.
        for (int i = 0; i < board.squares.Count; i++)
        {
            int idx = i;
            CreateSquare(numberGrid, idx);
            CreateBase(baseGrid);
            CreateEffect(effectGrid, idx);
        }

        // These keys are the source fields that ResizeGrid and the async-load callback later look
        // up on the provider.
        mainMenuDDS.SetData("squares", numberGrid);
        mainMenuDDS.SetData("bases", baseGrid);
        mainMenuDDS.SetData("effects", effectGrid);

        // Effect cells must start hidden, but their objects exist only after the async load, so
        // the hiding waits for that field's completion callback.
        dsp.NotifyCallbackOnAsyncLoadCompleteForSourceField("effects", DisableEffectImagesAction);

        ResizeGrid();
    }

    /// <summary>
    /// Cells are square: the smaller side of the bases rect, minus 6 units per column, divided by
    /// the column count. Example: a 600 by 800 rect with 5 columns gives 600, minus 30 is 570, so
    /// cells of 114.
    /// </summary>
    private void ResizeGrid()
    {
        var size = boardData.GetGridSizeX();

        var baseTransform = dsp.GetObjectWithSourceField("bases");
        var effectTransform = dsp.GetObjectWithSourceField("effects");
        var numberTransform = dsp.GetObjectWithSourceField("squares");

        var min = Mathf.Min(baseTransform.GetComponent<RectTransform>().rect.width, baseTransform.GetComponent<RectTransform>().rect.height);
        
        min -= size * 6;
        
        var newSize = min / size;
        
        // All three layers get the same cell size so that they overlap cell for cell.
        baseTransform.GetComponent<GridLayoutGroup>().cellSize = new Vector2(newSize, newSize);
        effectTransform.GetComponent<GridLayoutGroup>().cellSize = new Vector2(newSize, newSize);
        numberTransform.GetComponent<GridLayoutGroup>().cellSize = new Vector2(newSize, newSize);
    }
    
    /// <summary>
    /// One-shot handler: it unsubscribes itself after the first completed load.
    /// </summary>
    void DisableEffectImagesAction(SelvaVik_DataField dataField,object obj = null)
    {
        DisableEffectImages();
        dataField.asyncLoadComplete -= DisableEffectImagesAction;
    }
    
    private void DisableEffectImages()
    {        
        for (int i = 0; i < effectGrid.data.Count; i++)
        {
            DisableChildren(effectGrid.data[i].obj);
        }
    }

    /// <summary>
    /// The number text is updatable, so RefreshBoardNumbers can later replace it with the square's
    /// new value.
    /// </summary>
    private void CreateSquare(GridLayoutData grid, int index)
    {
         DynamicDataSource dds = new DynamicDataSource(); 
         dds.name = "CreateSquare_DDDS_GameCreated";

        //for the square's colour
        dds.RegisterUIInteraction("OnSquareEnter", () => OnSquareEnter(board.squares[index]));
        dds.RegisterUIInteraction("OnSquareClicked", () => OnSquareEnter(board.squares[index], true));
        //for the square's value
        StringDataSourceType text = new StringDataSourceType();
        text.Key = "number";
        text.Value = board.squares[index].GetStringRepresentation();
        text.Updatable = true;
        dds.stringFields.Add(text);
        
        ColourDataSourceType numberColor = new ColourDataSourceType();
        numberColor.Key = "BoardNumber";
        numberColor.Value = mainMenuDDS.GetColourData("BoardNumber");

        dds.colourFields.Add(numberColor);

        GridDataObject newGridObject = new GridDataObject();
        newGridObject.dds = dds;
        grid.data.Add(newGridObject);

    }

    /// <summary>
    /// The BoardSquare colour set here is the key that UpdateSquareColor and ResetSquareColor later
    /// overwrite.
    /// </summary>
    private void CreateBase(GridLayoutData grid)
    {
        DynamicDataSource dds = new DynamicDataSource();
         dds.name = "CreateBase_DDDS_GameCreated";
        SpriteDataSourceType sprite = new SpriteDataSourceType();
        sprite.Key = "Base";
        sprite.Value = mainMenuDDS.GetSpriteData("Base");

        dds.spriteFields.Add(sprite);
        
        ColourDataSourceType squareColour = new ColourDataSourceType();
        squareColour.Key = "BoardSquare";
        squareColour.Value = mainMenuDDS.GetColourData("BoardSquare");

        dds.colourFields.Add(squareColour);
        
        ColourDataSourceType numberBackgroundColor = new ColourDataSourceType();
        numberBackgroundColor.Key = "BoardNumberBG";
        numberBackgroundColor.Value = mainMenuDDS.GetColourData("BoardNumberBG");

        dds.colourFields.Add(numberBackgroundColor);
        ColourDataSourceType squareProgressBar = new ColourDataSourceType();
        squareProgressBar.Key = "BoardSquareProgress";
        squareProgressBar.Value = mainMenuDDS.GetColourData("BoardSquareProgress");

        dds.colourFields.Add(squareProgressBar);

        GridDataObject newGridObject = new GridDataObject();
        newGridObject.dds = dds;
        grid.data.Add(newGridObject);
    }
    
    /// <summary>
    /// Every effect cell starts with the bomb sprite, which PowerUpAdded replaces with the sprite
    /// for the actual power-up type before the cell is shown.
    /// </summary>
    private void CreateEffect(GridLayoutData grid, int index)
    {
        DynamicDataSource dds = new DynamicDataSource();
        dds.name = "CreateEffect_DDDS_GameCreated";

        SpriteDataSourceType powerUpIcon = new SpriteDataSourceType();
        powerUpIcon.Key = "PowerUp";
        powerUpIcon.Value = mainMenuDDS.GetSpriteData("bomb");

        dds.spriteFields.Add(powerUpIcon);

        // Effect cells forward enter and click as well, so a square showing a power-up can still
        // be selected.
        dds.RegisterUIInteraction("OnSquareEnter", () => OnSquareEnter(board.squares[index]));
        dds.RegisterUIInteraction("OnSquareClicked", () => OnSquareEnter(board.squares[index], true));
        

        GridDataObject newGridObject = new GridDataObject();
        newGridObject.dds = dds;
        grid.data.Add(newGridObject);
    }

    #endregion

    protected override void RegisterUIInteractions()
    {
        // Each registration is skipped when mainMenuDDS is missing; UnRegisterUIInteractions
        // removes the same two keys.
        if (mainMenuDDS) mainMenuDDS.RegisterUIInteraction("OnPauseClick", OnPauseClick);
        if (mainMenuDDS) mainMenuDDS.RegisterUIInteraction("OnShuffleClick", OnShuffleClick);

    }
    
    protected override void UnRegisterUIInteractions() {
        if(mainMenuDDS) mainMenuDDS.UnRegisterUIInteraction("OnPauseClick");
        if(mainMenuDDS) mainMenuDDS.UnRegisterUIInteraction("OnShuffleClick");
    }
    
    /// <summary>
    /// Also reached from Escape and from the app being backgrounded; it does nothing if no
    /// PauseMenu exists in the scene.
    /// </summary>
    private void OnPauseClick()
    {
        if (pauseMenu == null){            
            pauseMenu = FindObjectOfType<PauseMenu>();            
        }

        if (pauseMenu != null){
            pauseMenu.Show();
            
            //doesnt display correctly if shown before hand
            AdManager.Instance.HideBanner();
        }
    }

    //assesses whether the board is worthy of a shuffle then cleanses and replaces the squares accordingly
    private void OnShuffleClick()
    {
        // Ignored during the countdown. After the board shuffles, every cell is reset to show its
        // number with effects hidden, then flagged squares are redrawn.
        if (gameIsReady) {
            board.TryShuffle();
            for (int i = 0; i < board.squares.Count; i++) {
                EnableChildren(numberGrid.data[i].obj);
                DisableChildren(effectGrid.data[i].obj);
            }
            RefreshBoardNumbers();
        }
    }

    //board triggered when a square is dragged over
    private void OnSquareEnter(Square square, bool click = false)
    {
        // Drag events count only while a finger or mouse is held; a click always counts.
        if (FingerOnScreen || MouseDown || click) {
            //if the player has gone back, remove the most recently applied square
            bool popped = board.CheckRemoveLatest(square);
            // When the square is taken off the chain, only its colour is restored; otherwise the
            // board decides whether it joins the chain.
            if (popped) {
                ResetSquareColor(board.LastSquareRemoved);
            } else {
                bool applied = board.SquareEntered(square);
                //if the square has just been applied, do all this stuff
                if (applied) {
                    int index = square.GridPosition;
                    // A shrink-effect object is parented under the square's cell in each of the
                    // three layers.
                    GameObject effObj = Instantiate(textShrinkPrefab);
                    TextShrink effectShrink = effObj.GetComponent<TextShrink>();
                    effObj.transform.parent = effectGrid.data[index].obj.transform;

                    GameObject numObj = Instantiate(textShrinkPrefab);
                    TextShrink numberShrink = effObj.GetComponent<TextShrink>();
                    numObj.transform.parent = numberGrid.data[index].obj.transform;

                    GameObject baseObj = Instantiate(textShrinkPrefab);
                    TextShrink baseShrink = effObj.GetComponent<TextShrink>();
                    baseObj.transform.parent = baseGrid.data[index].obj.transform;

                    UpdateSquareColor(square);
                }
            }
        }
    }

    protected override void Update()
    {
        // Runs on every frame, even before the scene is ready.
        topThingBodger.DoBodge("ctn_TopThingGroup", 100f);
        scoreTimeBodger.DoBodge("hlg_ScoreTime", 75f);

        // scene isnt ready, or wraaa?
        if (!sceneReady)
        {
            // Until the scene is ready, only the base update runs.
            base.Update();
            return;
        }


        // Counts as paused only when a pause menu has been found and reports that it is paused.
        bool isPaused = pauseMenu != null && pauseMenu.IsPaused;

        // Input is still read during the countdown so the finger state stays current, but the
        // board does not update.
        if (startingCountdown > 0f && !isPaused) {

            UpdateInput();
            //we need to count iDown
            startingCountdown -= Time.deltaTime;

            // Example: with 2.4 s left, the text shows 2 and the timer gets 0.4, so the bar sweeps
            // once per second.
            int seconds = Mathf.FloorToInt(startingCountdown);

            float normTime = startingCountdown - seconds;

            var displayText = seconds.ToString();

            // From 1 s down, GO is shown instead of the digit.
            if (startingCountdown <= 1)
            {
                displayText = "GO";
            }
            
            mainMenuDDS.SetData("sum", displayText);
            
            // Invariant culture keeps a dot as the decimal separator whatever the device locale
            // is.
            mainMenuDDS.SetData("timer", Convert.ToString(normTime, CultureInfo.InvariantCulture));
            return;
        }
        else
        {
            
            // Ambient music starts on the first frame after the countdown, unless the game is
            // paused; gameIsReady then becomes true either way, which stops repeats.
            if (!gameIsReady && !isPaused) 
                AudioManager.Instance.PlayAmbientTrack("AMBIENT_GAME");
            
            gameIsReady = true;
        }

        if (gameIsReady) UpdateGame();
    }

    private void UpdateGame() {
        bool isPaused = pauseMenu != null && pauseMenu.IsPaused;

        //only update the game once we check for pause
        if (!isPaused) {
            //call the board's update logic (timer, chain timeout, etc)
            board.Update();

            //update the UI elements which aren't automatically handled
            UpdateUI();
            // The play timer advances only while unpaused, but input and the checks below run
            // every frame.
            boardTimer += Time.deltaTime;
        }

        //register any input done
        UpdateInput();

        // start emergency zone audio
        float emergencyTime = board.data.GetEmergencyTimeRemaining();

        // Entering the emergency window starts the countdown sound and the emergency timer style
        // once.
        if (board.TimeRemaining <= emergencyTime && !wasInEmergencyZone) {
            AudioManager.Instance.countDownSource.Play();
            wasInEmergencyZone = true;
            timerBar.GetComponent<SkadiSpriteDataField>().styleSourceField = "TimerEmergency";
        }

        // If time rises above the window again, the sound stops and the normal style returns.
        if(board.TimeRemaining > emergencyTime && wasInEmergencyZone) {
            AudioManager.Instance.countDownSource.Stop();
            wasInEmergencyZone = false;
            timerBar.GetComponent<SkadiSpriteDataField>().styleSourceField = "Timer";
        }

        //if time runs out, the game is over; we need to trigger the scene change here
        if (board.TimeRemaining <= 0f && !isGameOver) {
            // The isGameOver flag keeps this from running on later frames while the scene loads.
            GameOver();
            AudioManager.Instance.countDownSource.Stop();
        }
    }
    
    private void GameOver() {
        PlayerDataManager pdm = PlayerDataManager.Instance;
        pdm.gameScore = board.TotalScore;

        AudioManager.Instance.Play2DAudioOnSourcePool("GAME_OVER");
        
        // The high score is saved only when beaten; a tie does not count.
        if (board.TotalScore > pdm.highScore) {
            //new high score
            pdm.highScore = board.TotalScore;
            pdm.newHighScore = true;
            pdm.Save();
        }

        //coins and shellies
        PlayerDataManager.Instance.currencyToEarn += CalculateCoinsEarned(boardTimer);

        

        //now load the gameover scene
        SceneLoader.Instance.LoadScene("GameoverScene");

        // Set after the scene load is requested; analytics and audio cleanup follow.
        isGameOver = true;

        SendEndGameAnalytics();
        AudioManager.Instance.StopAmbientTrack();
        
        //destroy the banner ad
        AdManager.Instance.HideBanner();
    }

    //puts everything back to how it started
    public void RestartGame() {
        // Visuals are reset first, then board.RestartGame, then RefreshBoardNumbers picks up the
        // squares the board flagged, then a fresh countdown starts.
        boardTimer = 0f;
        board.TimeRemaining += 1f;
        DisableEffectImages();
        for (int i = 0; i < numberGrid.data.Count; i++) {
            EnableChildren(numberGrid.data[i].obj);
        }
        // Clearing createdMultiplier lets the next multiplier event spawn a new object.
        Destroy(boardMultiplier);
        createdMultiplier = false;
        board.RestartGame();
        RefreshBoardNumbers();

        RestartInitialCountdown();

    }


    /// <summary>
    /// Resuming reruns the full countdown rather than continuing at once.
    /// </summary>
    public void ResumeGameFromPause() {

        RestartInitialCountdown();        
    }

    private void RestartInitialCountdown() {
                
        // With gameIsReady cleared, Update runs the countdown again and restarts the ambient music
        // when it ends.
        gameIsReady = false;
        startingCountdown = boardData.GetPreCountdown();

        AudioManager.Instance.StopAmbientTrack();        
        AudioManager.Instance.Play2DAudioOnSourcePool("START_COUNTDOWN");

    }

    #region Analytics Functions

    //analytics done through analytics manager only.
    private void SendEndGameAnalytics() {
        AnalyticsManager am = AnalyticsManager.Instance;
        // Nothing is sent when no analytics manager instance exists.
        if (am != null) {
            var evtParams = new Dictionary<string, object>();
            evtParams.Add("GameTime", boardTimer);
            evtParams.Add("GameScore", board.TotalScore);
            am.SendEvent("GameOverTime", evtParams);
        }
    }

    #endregion

    /// <summary>
    /// This works out how many seashells and coins theyll get based on how long theyve been playing
    /// </summary>
    /// <param name="timePlayed"></param>
    /// <returns></returns>
    private int CalculateCoinsEarned(float timePlayed) {
        List<TimeCoinRewards> rewards = board.data.GetTimeRewardTable();
        int totalEarned = 0;

        // Each tier pays its reward once per full threshold elapsed. Example: tiers (30 s, 1) and
        // (60 s, 2) with 130 s played give 4*1 + 2*2 = 8, and 16 with the coin doubler.
        for (int i = 0; i < rewards.Count; i++) {
            float timeThreshold = rewards[i].timeMark;
            int reward = rewards[i].coinReward;

            //divide timePlayed by the time threshold, floor it, then multiply by the coin reward for that time
            totalEarned += Mathf.FloorToInt(timePlayed / timeThreshold) * reward;
        }

        //as of 29/09 we're giving all players atleast 1 coin as they play for 30 or so seconds
        if(totalEarned <= 0)
        {
            // The minimum of one coin is applied before doubling, so a doubler owner gets at least
            // 2.
            totalEarned = 1;
        }

        //if you own the double coins IAP, we double the result
        if (coinDoublerActive)
        {
            totalEarned *= 2;
        }

        return totalEarned;
    }

    #region UI update

    private void UpdateUI() {
        //updates data amounts to show the grid overlays, timer, etc

        mainMenuDDS.SetData("timer", Convert.ToString(GetNormalizedTimeRemaining(), CultureInfo.InvariantCulture));
        mainMenuDDS.SetData("score", board.TotalScore.ToString());
        mainMenuDDS.SetData("sum", board.GetSum().ToString());
    }

    /// <summary>
    /// The fraction runs from 1 at the start to 0 at time-out; for example, 15 of 60 seconds left
    /// gives 0.25.
    /// </summary>
    private float GetNormalizedTimeRemaining() {
        return board.TimeRemaining / board.TotalTime;
    }

    /// <summary>
    /// Marks a square as part of the current chain by giving its base the progress colour.
    /// </summary>
    private void UpdateSquareColor(Square square) {
        baseGrid.data[square.GridPosition].dds.SetData("BoardSquare", mainMenuDDS.GetColourData("BoardSquareProgress"));
    }
    #endregion

    #region User Input

    private void UpdateInput() {
        // Mouse and touch are tracked separately; each calls FingerLifted when it goes from held
        // to released.
        if (Input.GetMouseButtonDown(0)) {
            MouseDown = true;            
        }

        if (Input.GetMouseButtonUp(0)) {
            // A release counts only if this screen saw the matching press.
            if (MouseDown) {
                FingerLifted();
            }
            MouseDown = false;
        }

        //if we're currently touched
        if (Input.touchCount > 0) {
            FingerOnScreen = true;
        } else {
            //if we were previously touching and arent now, trigger the finger up logic
            if (FingerOnScreen) {
                FingerLifted();
            }
            FingerOnScreen = false;
        }


        // Escape follows the same path as the pause button.
        if (Input.GetKeyUp(KeyCode.Escape))
        {

            
            OnPauseClick();

        }
    }

    private void FingerLifted() {
        bool isPaused = pauseMenu != null && pauseMenu.IsPaused;
        // Scoring happens only while the game runs and is not paused.
        if (gameIsReady && !isPaused) {
            //if awardd, trigger bubble here
            if (board.TryScore()) {
                //cool
                dsp.OnTrigger(mainMenuDDS, "SumFX");

                //spawn a score bubble
                DynamicDataSource newBubbleData = Instantiate(scoreBubbleSource);

                Color copyColor = mainMenuDDS.GetColourData("ScoreIndicator");
                newBubbleData.SetData("ScoreIndicator", copyColor);
                Color copyColorNum = mainMenuDDS.GetColourData("ScoreIndicatorNum");
                newBubbleData.SetData("ScoreIndicatorNum", copyColorNum);

                StringDataSourceType scoreText = new StringDataSourceType();
                scoreText.Key = "ChainScore";
                scoreText.Value = "+" + board.lastScore;
                newBubbleData.stringFields.Add(scoreText);

                // Each bubble is built on its own instantiated copy of the template, so its chain
                // score and colours stay separate from other bubbles.
                dsp.OnTrigger(newBubbleData, "ScoreBubblePFB");
            }
        } else {
            // Lifting during the countdown discards any chain started then; while paused, the
            // chain is left as is.
            if (!gameIsReady) {
                board.ClearChain(false);
            } else {
                //dont clear anything, pause nulls
            }
        }

        // Runs on every lift, scored or not, so every flagged square is redrawn.
        RefreshBoardNumbers();

        hasPlayedPowerUpSound = false;
    }

    #endregion

    #region Board Updates

    /// <summary>
    /// Squares flagged shouldReset get a shrink animation whose completion callback writes the new
    /// number, refreshes the cell and resets its colour; squares flagged only resetColor are
    /// recoloured at once.
    /// </summary>
    private void RefreshBoardNumbers() {
        for (int i = 0; i < board.squares.Count; i++) {
            if (board.squares[i].shouldReset) {
                

                GameObject numObj = Instantiate(textShrinkPrefab);
                TextShrink numberShrink = numObj.GetComponent<TextShrink>();

                GameObject baseObj = Instantiate(textShrinkPrefab);
                TextShrink baseShrink = numObj.GetComponent<TextShrink>();

                // The callback captures this index and runs later, after the animation ends.
                int index = board.squares[i].GridPosition;

                numObj.transform.parent = numberGrid.data[index].obj.transform;
                baseObj.transform.parent = baseGrid.data[index].obj.transform;

                numberShrink.Init(() => {
                    numberGrid.data[index].dds.SetData("number", board.squares[index].GetStringRepresentation());
                    numberGrid.data[index].obj.GetComponent<DataSourceDynamicProvider>().OnRefresh(numberGrid.data[index].dds, null);

                    ResetSquareColor(board.squares[index]);
                });

                // Cleared now, before the callback fires, so another refresh in the meantime
                // starts no second animation.
                board.squares[i].shouldReset = false;
            } else if (board.squares[i].resetColor) {
                ResetSquareColor(board.squares[i]);
                board.squares[i].resetColor = false;
            }
        }
    }

    /// <summary>
    /// Used squares keep a separate colour; all others go back to the default.
    /// </summary>
    private void ResetSquareColor(Square square) {
        if (square.hasBeenUsed) {
            baseGrid.data[square.GridPosition].dds.SetData("BoardSquare", mainMenuDDS.GetColourData("BoardSquareUsed"));
        } else {
            baseGrid.data[square.GridPosition].dds.SetData("BoardSquare", mainMenuDDS.GetColourData("BoardSquare"));
        }
    }


    /// <summary>
    /// Resets only squares flagged shouldReset to the default colour, and leaves the flag set.
    /// </summary>
    private void ResetSquareColors() {

        for (int i = 0; i < board.squares.Count; i++) {
            if (board.squares[i].shouldReset) {
                int index = board.squares[i].GridPosition;

                baseGrid.data[index].dds.SetData("BoardSquare", mainMenuDDS.GetColourData("BoardSquare"));
            }
        }
    }

    /// <summary>
    /// Called by the board. Once the shrink ends, the effect cell takes the sprite for this type
    /// from the power-up table and is shown, and the number cell is hidden; the two layers are
    /// always toggled as a pair.
    /// </summary>
    public void PowerUpAdded(Square square, PowerUpType type) {
        int index = square.GridPosition;

        GameObject effObj = Instantiate(textShrinkPrefab);
        TextShrink effectShrink = effObj.GetComponent<TextShrink>();
        effObj.transform.parent = effectGrid.data[index].obj.transform;

        GameObject baseObj = Instantiate(textShrinkPrefab);
        TextShrink baseShrink = effObj.GetComponent<TextShrink>();
        baseObj.transform.parent = baseGrid.data[index].obj.transform;

        effectShrink.Init(() => {
            effectGrid.data[index].dds.SetData("PowerUp", pupTable.GetSprite(type));
            effectGrid.data[index].obj.GetComponent<DataSourceDynamicProvider>().OnRefresh(effectGrid.data[index].dds, null);
            EnableChildren(effectGrid.data[index].obj);
            DisableChildren(numberGrid.data[index].obj);
            ResetSquareColor(board.squares[index]);
        });                
    }

    public void PowerUpUsed(Square square) {
        // swap power up UI element back to number text element
        int index = square.GridPosition;
        EnableChildren(numberGrid.data[index].obj);
        DisableChildren(effectGrid.data[index].obj);

        // Only the first power-up used in a chain plays a sound; a power-up with no audio key
        // leaves the flag unset, so a later one in the chain can still play.
        if (!hasPlayedPowerUpSound) {
            var audioKey = board.data.GetAudioForPowerup(square.powerUp.type);

            if (!audioKey.IsNullOrEmpty()) {
                AudioManager.Instance.Play2DAudioOnSourcePool(audioKey);
                hasPlayedPowerUpSound = true;
            }
        }
    }

    /// <summary>
    /// Each call adds one to the currency earned and updates the multiplier text; the multiplier
    /// object is triggered only on the first call.
    /// </summary>
    public void BoardMultiplierAdded() {

        if (!createdMultiplier) {
            dsp.OnTrigger(mainMenuDDS, "ScoreMultiplier", (obj) => {
                
                boardMultiplier = obj;
            });
            // Refreshes the multiplier field once its async load completes, so text set before
            // loading is shown.
            dsp.NotifyCallbackOnAsyncLoadCompleteForSourceField("ScoreMultiplier", ScoreMultiplierLoadComplete);

            createdMultiplier = true;
        }
        PlayerDataManager.Instance.currencyToEarn++;
        mainMenuDDS.SetData("ScoreMultiplier", "x" + board.boardMultiplier);
    }
    
    public void ScoreMultiplierLoadComplete(SelvaVik_DataField dataField,object obj = null)
    {
        dsp.OnRefresh(mainMenuDDS, "ScoreMultiplier");
        // Unsubscribes itself, so it runs for one load only.
        dataField.asyncLoadComplete -= ScoreMultiplierLoadComplete;
    }

    /// <summary>
    /// Only direct children are toggled; the cell object itself stays active.
    /// </summary>
    private void DisableChildren(GameObject gameObject) {
        for (int i = 0; i < gameObject.transform.childCount; i++) {
            gameObject.transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    private void EnableChildren(GameObject gameObject) {
        for (int i = 0; i < gameObject.transform.childCount; i++) {
            gameObject.transform.GetChild(i).gameObject.SetActive(true);
        }
    }

    #endregion

    /// <summary>
    /// Backgrounding the app opens the pause menu; returning to it does not resume on its own.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus) {
        if(pauseStatus) {
            OnPauseClick();
        }
    }

    protected override void OnDestroy() {
        base.OnDestroy();        
    }   
}
