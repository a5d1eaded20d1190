/*
 * Runs one play session inside a circular arena of radius circleRange. Update creates the player
 * on its first frame, then tries to spawn an AI every half second while fewer than AINumber
 * CubePlayers are registered through AddCube/RemoveCube. Every frame it turns scores into a
 * percentage of maxScore (the arena area) for the HUD, the leaderboard and the unlock statistics.
 * When the player is gone it runs a five-second continue countdown and then shows the game-over
 * panel. The best score is kept in absolute units and saved to PlayerPrefs as a fraction of
 * maxScore. Camera-bound helpers let callers find the CubePlayers whose rm or rc bounds touch the
 * view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CubeMananger : MonoBehaviour
{
    public Texture2D[] lineTex;
    public Texture2D[] faceTex;
    public Text killLabel;
    public Text playerScore;
    public Image playerScoreSlider;
    public Text playerHighestScore;
    public Text score1;
    public Text score2;
    public Text score3;
    public Text score4;
    public Text gameOverKill;
    public Text gameOverScore;
    public Image gameOverScoreSlider;
    public GameObject score4Ui;
    public GameObject GameOverUI;
    public GameObject IsContinue;
    public Text IsContinueCDText;

    /// <summary>
    /// Absolute score units. Start reads the saved fraction and multiplies it by maxScore.
    /// </summary>
    double highestScore;
    //the random circle range
    public float circleRange = 50;
    //the max capasity ai
    public int AINumber = 20;
    //find max score
    double maxScore = 2500;
    /// <summary>
    /// The Start assignment replaces this initial value with π·circleRange², e.g. about 7854 for
    /// radius 50.
    /// </summary>
    public GameObject AiPrefab;
    public GameObject PlayerPrefab;
    public GameObject AvatarPrefab;
    /// <summary>
    /// Every frame while the player is alive, UpdateAllScore sorts this list by score, highest
    /// first, so index 0 is the current leader.
    /// </summary>
    List<CubePlayer> cubes = new List<CubePlayer>();
    Camera mainCamera;
    /// <summary>
    /// X is half the view width and Y is twice the orthographic size, e.g. size 10 with aspect 1.5
    /// gives (15, 20, 0).
    /// </summary>
    Vector3 cameraOffset = Vector3.zero;
    [Range(1, 5)]
    public float lightness = 1;

    public CubePlayer player;
    public static CubeMananger Instance;

    private void Awake ()
    {
        // The first instance to wake keeps the static slot. Later instances do not overwrite it.
        if(Instance == null)
        {
            Instance = this;
        }
    }

    void Start()
    {
        mainCamera = GetComponent<Camera>();
        cameraOffset = new Vector3(mainCamera.orthographicSize * mainCamera.aspect, mainCamera.orthographicSize * 2, 0);
        maxScore = circleRange * circleRange * Mathf.PI;

        // The saved fraction is scaled back to absolute units, so it must run after maxScore is
        // set.
        highestScore = PlayerPrefs.GetFloat("highestScore", 0) * maxScore;
        // forceUpdate skips the comparison with player, which has not been created yet at this
        // point.
        UpdatePlayerHighestScore(true);

        Shader.SetGlobalFloat("_Lightness", lightness);

        XSingleton<ADVManager>.Instance.Play_Show();

        // The same random index enables a child of bgroot and a child of this object, so this
        // object needs at least as many children as bgroot.
        int maxBg = bgroot.transform.childCount;
        int radom = Random.Range(0, maxBg);
        bgroot.transform.GetChild(radom).gameObject.SetActive(true);
        transform.GetChild(radom).gameObject.SetActive (true);
    }

    /// <summary>
    /// The banner and interstitial are only requested when ads are not removed and are not already
    /// loaded. The reward ad is requested in either case.
    /// </summary>
    private void OnEnable ()
    {
        if(!BoxIO.Utils.IsRemovedAds ())
        {
            if (!AAManager.instance._is_ad_01_load_success)
            {
                DCGBannerAds.ShowAd ("ADV", AAManager.SlotId_01, BannerAd.POSTION_BOTTOM);
            }

            if (!AAManager.instance._is_ad_02_load_success )
            {
                DCGInterstitialAds.LoadAd ("ADV", AAManager.SlotId_02);
            }
        }

        if (!AAManager.instance._is_ad_03_load_success)
        {
            DCGRewardsAds.LoadRewardAd ("ADV", AAManager.SlotId_03);
        }
    }

    public void AddCube(CubePlayer cube)
    {
        cubes.Add(cube);
    }

    public void RemoveCube(CubePlayer cube)
    {
        cubes.Remove(cube);
    }

    public void SetCameraPostion(Vector3 pos)
    {
        float z = mainCamera.transform.position.z;
        // Keeps the camera's depth and places it 5 units below the target on Y.
        mainCamera.transform.position = new Vector3(pos.x, pos.y - 5, z);
    }

    public Vector3 GetCameraMinPos()
    {
        return mainCamera.transform.position - cameraOffset;
    }

    public Vector3 GetCameraMaxPos()
    {
        return mainCamera.transform.position + cameraOffset;
    }

    /// <summary>
    /// Axis-aligned overlap test between the given bounds and the camera rectangle. Bounds that
    /// only touch an edge count as visible.
    /// </summary>
    public bool isInCameraView(ref Vector3 pos, ref Vector3 minPos, ref Vector3 maxPos)
    {
        Vector3 minCameraPos = GetCameraMinPos();
        Vector3 maxCameraPos = GetCameraMaxPos();
        if(maxPos.x < minCameraPos.x || maxPos.y < minCameraPos.y || minPos.x > maxCameraPos.x || minPos.y > maxCameraPos.y)
        {
            return false;
        }
        return true;
    }

    //Find all the players in the camera field
    public List<CubePlayer> FindAllRenderMeshesInCameraView(CubePlayer ignoreOne)
    {
        List<CubePlayer> retValue = new List<CubePlayer>();
        for (int i = 0; i < cubes.Count; i++)
        {
            if (cubes[i] != null && cubes[i] != ignoreOne && !cubes[i].isDead)
            {
                Vector3 minPos = cubes[i].rm._minPos;
                Vector3 maxPos = cubes[i].rm._maxPos;
                Vector3 pos = cubes[i].pos;
                if (isInCameraView(ref pos, ref minPos, ref maxPos))
                {
                    retValue.Add(cubes[i]);
                }
            }
        }
        return retValue;
    }

    /// <summary>
    /// Same filter as the method above, but tested against the rc bounds instead of the rm bounds.
    /// </summary>
    public List<CubePlayer> FindAllRenderChainsInCameraView(CubePlayer ignoreOne)
    {
        List<CubePlayer> retValue = new List<CubePlayer>();
        for (int i = 0; i < cubes.Count; i++)
        {
            if (cubes[i] != null && cubes[i] != ignoreOne && !cubes[i].isDead)
            {
                Vector3 minPos = cubes[i].rc._minPos;
                Vector3 maxPos = cubes[i].rc._maxPos;
                Vector3 pos = cubes[i].pos;
                if (isInCameraView(ref pos, ref minPos, ref maxPos))
                {
                    retValue.Add(cubes[i]);
                }
            }
        }
        return retValue;
    }

    //Create  Ai
    public GameObject CreateAi()
    {
        //Create birth coordinates
        Vector2 p = Random.insideUnitCircle * 30;
        //Determine the size of the snake
        float r = Random.Range(1f, 10f) <= 8f ? Random.Range(1f, 5f) : Random.Range(6f, 10f);

        if (player)
        {
            //Determine whether the player is within the circle
            if (!player.isNowInMesh)
            {
                // 10% probability of being born near the player
                if (Random.Range(0, 10) < 1)
                {
                    p = player.pos + Random.insideUnitCircle * 10;
                    //  Or 25% chance to be born near the player
                }
                else if (Random.Range(0, 4) < 1)
                {
                    p = player.pos + Random.insideUnitCircle * 20;
                }
            }

            //If it is outside the circle, do not create
            if (p.sqrMagnitude >= (circleRange - r) * (circleRange - r))
            {
                return null;
            }


            // Combines the player's rc and rm bounds into one rectangle to compare with the AI's
            // 2r-wide square.
            Vector3 minChiPos = player.rc._minPos;
            Vector3 maxChiPos = player.rc._maxPos;
            Vector3 minMeshPos = player.rm._minPos;
            Vector3 maxMeshPos = player.rm._maxPos;
            minChiPos.x = Mathf.Min(minChiPos.x, minMeshPos.x);
            minChiPos.y = Mathf.Min(minChiPos.y, minMeshPos.y);
            maxChiPos.x = Mathf.Max(maxChiPos.x, maxMeshPos.x);
            maxChiPos.y = Mathf.Max(maxChiPos.y, maxMeshPos.y);

            Vector3 minPos = minMeshPos;
            Vector3 maxPos = maxMeshPos;
            minPos.x = p.x - r;
            minPos.y = p.y - r;
            maxPos.x = p.x + r;
            maxPos.y = p.y + r;

            
            //If the robot would overlap the player's area, and the player's score is less than 70%, it will not be born
            if (!((minChiPos.x > maxPos.x) || (minChiPos.y > maxPos.y) ||
                (maxChiPos.x < minPos.x) || (maxChiPos.y < minPos.y)) &&
                player.score / maxScore * 100 < 70)
            {
                // Update ignores a null return, so the spawn attempt is simply retried on the next
                // half-second tick.
                return null;
            }
        }
        GameObject obj = Instantiate(AiPrefab);
        CubePlayer cubePlayer = obj.GetComponent<CubePlayer>();
        AiControllor ai = obj.GetComponent<AiControllor>();
        cubePlayer.birthPos = p;
        cubePlayer.birthScaleRange = new Vector2(r * 0.75f, r);
        cubePlayer.speed = Random.Range(0.13f, 0.16f);
        cubePlayer.forward = Random.insideUnitCircle.normalized;
        // The int overloads of Random.Range exclude the maximum, so this gives 0 to 2, the turn
        // weights give 5 to 19 or 5 to 9, and the kill distance gives 3 or 4.
        cubePlayer.changeNumber = Random.Range(0, 3);
        cubePlayer.birthCount = 30;
        cubePlayer.SetName(NameRandom.Instance.GetAName());

        ai.turnRightWeight = Random.Range(5, 20);
        ai.turnLeftWeight = Random.Range(5, 20);
        ai.straightWeight = Random.Range(5, 10);
        ai.killPlayerAngle = Random.Range(-0.9f, 0.5f);
        ai.killPlayerDistance = Random.Range(3, 5);

        Vector3 col = Random.insideUnitSphere;
        // Maps sphere coordinates from -1..1 to 0..1 for each channel, at half alpha.
        cubePlayer.color = new Color(col.x * 0.5f + 0.5f, col.y * 0.5f + 0.5f, col.z * 0.5f + 0.5f, 0.5f);
        return obj;
    }

    //Create player
    public GameObject CreatePlayer()
    {
        GameObject obj = Instantiate(PlayerPrefab);
        CubePlayer cubePlayer = obj.GetComponent<CubePlayer>();
        GameObject avatar = Instantiate(AvatarPrefab, cubePlayer.cubeObject.transform);
        avatar.transform.localScale = Vector3.one;

        // The saved id picks which avatar child to enable, so the avatar prefab needs a child at
        // that index.
        int id = PlayerPrefs.GetInt("playerId", 0);
        Transform t = avatar.transform.GetChild(id);
        t.gameObject.SetActive(true);
        cubePlayer.cubeRender = t.GetComponent<MeshRenderer>();
        cubePlayer.isAi = false;
        // Ids above 0 use texture slot id-1 with a white tint. Id 0 gets a random tint the same
        // way AIs do.
        if (id != 0)
        {
            cubePlayer.lineTex = lineTex[id - 1];
            cubePlayer.faceTex = faceTex[id - 1];
            cubePlayer.changeColor = true;
            cubePlayer.color = new Color(1f, 1f, 1f, 0.5f);
        }
        else
        {
            cubePlayer.changeColor = true;
            Vector3 col = Random.insideUnitSphere;
            cubePlayer.color = new Color(col.x * 0.5f + 0.5f, col.y * 0.5f + 0.5f, col.z * 0.5f + 0.5f, 0.5f);
        }
        cubePlayer.birthPos = Random.insideUnitCircle * 20;
        cubePlayer.SetName(PlayerPrefs.GetString("name", "Player"));
        // Everything that reads player depends on this assignment.
        player = cubePlayer;
        
        return obj;
    }

    bool isCreatedPlayer;

    /// <summary>
    /// Becomes true once the countdown is given up. From then on, a missing player shows the
    /// game-over panel instead of the continue prompt.
    /// </summary>
    bool isContinueCD = false;
    float _CDTime = 5;
    float time;

    public GameObject ParticalBoom;
    public GameObject bgroot;
    public Transform tipsRoot;
    public GameObject tipUiRes;
    public Button AddLifeButton;

    void Update()
    {
        // Creating the player here rather than in Start means player is null during Start.
        if (!isCreatedPlayer)
        {
            CreatePlayer();
            isCreatedPlayer = true;
        }

        time += Time.deltaTime;
        // One AI spawn attempt per tick of more than 0.5 s, whatever the frame rate.
        if (time > 0.5f)
        {
            if (cubes.Count < AINumber)
            {
                CreateAi();
            }
            time = 0;
        }

        if (player == null || !player.isActiveAndEnabled)
        {
            if (!isContinueCD)
            {
                _CDTime -= Time.deltaTime;
                // The value is truncated, e.g. 4.3 seconds shows "4".
                IsContinueCDText.text = ((int)_CDTime).ToString ();

                if(!IsContinue.activeSelf)
                {
                    AddLifeButton.interactable = AAManager.instance._is_ad_03_load_success;
                    IsContinue.SetActive(true);
                    XSingleton<ADVManager>.Instance.Resurrect_Pop_Show(); 
                }
                else if(!AddLifeButton.interactable)
                {
                    AddLifeButton.interactable = AAManager.instance._is_ad_03_load_success;
                }
                

                if(GameOverUI.activeSelf)
                {
                    GameOverUI.SetActive(false);
                }

                 // When the countdown runs out it gives up automatically, which switches later
                 // frames to the else branch.
                 if(_CDTime <= 0)
                 {
                    ClickGiveUp();
                 }
            }
            else
            {
                if(IsContinue.activeSelf)
                {
                    IsContinue.SetActive(false);
                }

                if(!GameOverUI.activeSelf)
                {
                    GameOverUI.SetActive(true);
                }

                // Each frame copies the last HUD values, which stopped updating when the player
                // died.
                gameOverScoreSlider.fillAmount = playerScoreSlider.fillAmount;
                gameOverScore.text = playerScore.text;
                gameOverKill.text = killLabel.text;
            }
        }
        else 
        {
            UpdatePlayerScore();
            UpdatePlayerKillNumber();
            UpdateAllScore();

            // Reports the best score as a percentage of the arena.
            XSingleton<UnlockManager>.Instance.AGameCoverMap = (float)(highestScore/maxScore) * 100;
            XSingleton<UnlockManager>.Instance.AGameKillNum = player.killTotalNumber;    
            if (player.isNowInMesh)
            {
                XSingleton<UnlockManager>.Instance.AGameSurvivalTime += Time.deltaTime;
            }
                 
        }
    }

    void UpdateAllScore()
    {
        cubes.Sort(delegate (CubePlayer a, CubePlayer b) {
            return b.score.CompareTo(a.score);
        });
        // Each of the top three labels is filled only when that many CubePlayers exist. Labels for
        // missing ranks keep their previous text.
        if (cubes.Count > 0)
        {
            double s = cubes[0].score / maxScore * 100;
            score1.text = $"{cubes[0].name} {s:F}%";
        }
        if (cubes.Count > 1)
        {
            double s = cubes[1].score / maxScore * 100;
            score2.text = $"{cubes[1].name} {s:F}%";
        }
        if (cubes.Count > 2)
        {
            double s = cubes[2].score / maxScore * 100;
            score3.text = $"{cubes[2].name} {s:F}%";
        }
        for (int i = 0; i < cubes.Count; i++)
        {
            if (cubes[i] == player)
            {
                // The extra row appears only when the player ranks fourth or lower and shows the
                // 1-based rank, e.g. index 5 shows "6".
                if (i >= 3)
                {
                    score4Ui.SetActive(true);
                    double s = player.score / maxScore * 100;
                    score4.text = $"{i + 1}     {player.name} {s:F}%";
                }
                else
                {
                    score4Ui.SetActive(false);
                }
                break;
            }
        }
    }

    /// <summary>
    /// The last score fraction seen by ShowTipsUi. It starts at 0.
    /// </summary>
    double lastValue;
    public void UpdatePlayerScore()
    {
        double s = player.score / maxScore;
        ShowTipsUi(s);
        playerScore.text = $"{s * 100:F}%";
        playerScoreSlider.fillAmount = (float)s;
        UpdatePlayerHighestScore();
    }

    public void ShowTipsUi (double s)
    {
        if(lastValue != s)
        {
            // The first nonzero score is only recorded, so no popup appears for the starting
            // score. If the score returns to exactly 0, the next change is treated as a first
            // score again.
            if(lastValue == 0)
            {
                lastValue = s;
                return;
            }

            // A popup shows the change in percentage points, e.g. 0.10 to 0.12 shows "2.00%".
            // Drops show a negative value.
            double val = s - lastValue;
            string strVal = $"{val * 100:F}%";

            GameObject childObj = GameObject.Instantiate(tipUiRes);
            RectTransform childrect = childObj.GetComponent<RectTransform>();
            // Setting parent this way keeps the world transform, so the following lines reset the
            // local position, scale and rotation.
            childObj.transform.parent = tipsRoot;
            childrect.anchoredPosition = Vector2.zero;
            childObj.transform.localScale = Vector3.one;
            childObj.transform.localRotation = Quaternion.identity;
            TipsUi tips = childObj.GetComponent<TipsUi>();

            tips.color = Color.white;
            tips.SetValue(strVal);

            lastValue = s;
        }
        
    }

    public void ShowKillTips(Color color)
    {
        GameObject childObj = GameObject.Instantiate(tipUiRes);
        RectTransform childrect = childObj.GetComponent<RectTransform>();
        childObj.transform.parent = tipsRoot;
        childrect.anchoredPosition = Vector2.zero;
        childObj.transform.localScale = Vector3.one;
        childObj.transform.localRotation = Quaternion.identity;

        TipsUi tips = childObj.GetComponent<TipsUi>();
        tips.color = color;
        tips.SetValue("KILL");
        
    }

    public void UpdatePlayerKillNumber()
    {
        killLabel.text = string.Format("X {0}", player.killTotalNumber);
    }

    public void UpdatePlayerHighestScore(bool forceUpdate = false)
    {
        // Shows the stored best without touching player. The normal path raises the best only when
        // the live score beats it.
        if (forceUpdate)
        {
            double s = highestScore / maxScore;
            playerHighestScore.text = $"Best Score {s * 100:F} %";
        }
        else
        {
            if (player.score > highestScore)
            {
                highestScore = player.score;
                double s = highestScore / maxScore;
                playerHighestScore.text = $"Best Score {s * 100:F} %";
            }
        }
    }

    public void RestartGame()
    {
        double s = highestScore / maxScore;
        // Saves the best score as a fraction so it still makes sense if circleRange changes.
        PlayerPrefs.SetFloat("highestScore", (float)s);
        // When the interstitial is shown, this method does not load the main menu itself.
        if (AAManager.instance.SetAdvOne() && !BoxIO.Utils.IsRemovedAds())
        {
            AAManager.instance.ShowInterstitialAd(AAManager.SlotId_02);
        }
        else
        {
            SceneManager.LoadScene("MainMenu");
        }
    }

    public void ClickAdd()
    {
        if (AAManager.instance._is_ad_03_load_success)
        {
            AAManager.instance.ShowRewardAd(AAManager.SlotId_03);
        }
        else
        {
            // With no reward ad loaded, this ends the session instead.
            RestartGame();
        }
    }

    public void ClickAddLife()
    {
        double s = highestScore / maxScore;
        PlayerPrefs.SetFloat("highestScore", (float)s);
        if (player != null)
        {
            // Resets the countdown to its full 5 seconds and hides both panels. isContinueCD is
            // left as it is.
            player.Revive();
            _CDTime = 5;
            if (IsContinue.activeSelf)
            {
                IsContinue.SetActive(false);
            }
            if (GameOverUI.activeSelf)
            {
                GameOverUI.SetActive(false);
            }
        }
        XSingleton<ADVManager>.Instance.Resurrect_Pop_Click();
        XSingleton<UnlockManager>.Instance.AddReviveNum();
    }

    public void ClickGiveUp()
    {
        // Setting isContinueCD makes Update's dead branch show the game-over panel on every later
        // frame. Nothing in this class clears it again.
        _CDTime = 0;
        isContinueCD = true;
        XSingleton<ADVManager>.Instance.Fail_Show();

        XSingleton<UnlockManager>.Instance.GameEndCheackUnlock();

    }

    public bool IsSameObj(CubePlayer find)
    {
        // True only when the player exists, find is the current leader, and the leader is not the
        // player. The list must hold at least one entry.
        return player != null && find == cubes[0] && player != cubes[0];
    }
}
