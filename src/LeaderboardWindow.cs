using System;
using System.Collections.Generic;
using Dordevel.UI;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardWindow : AbstractScreen
{
    public enum LeaderboardShowType
    {
        WeekLeague,
        ShortLeague,
        Leaderboard
    }

    /// <summary>
    /// Defaults to the ranking view; the tab index in RefreshTabs relies on Tabs being ordered like
    /// LeaderboardShowType.
    /// </summary>
    private LeaderboardShowType currentType = LeaderboardShowType.Leaderboard;
    public AnimatedButton[] Tabs;

    /// <summary> Текст сообщения </summary>
    public Text Message;

    /// <summary> Точечки загрузки </summary>
    public GameObject ConnectingDots;

    /// <summary> Топ по мировым рекордам </summary>
    public GameObject TopLeaderboard;

    /// <summary> Топ недельной лиги </summary>
    public LeaderboardLeagueTop LeaderboardLeagueTop;

    /// <summary> Строки игроков в лидерборде </summary>
    public List<LeaderboardPlayer> PlayersRows;

    /// <summary> Строки "награда в лиге" в лидерборде </summary>
    public List<LeaderboardReward> RewardsRows;

    public AnimatedButton LeaderboardWorldTab;

    public AnimatedButton LeaderboardLocalTab;

    /// <summary> Кнопка недельки</summary>
    public Text WeekLeagueButtonText;

    /// <summary> Цвет сетки игрока</summary>
    public Color DefaultFieldColor, PlayerFieldColor;

    /// <summary> Рамка игрока</summary>
    public Transform PlayerBorder;

    /// <summary> Список игроков </summary>
    private static List<DataBaseManager.PlayerSnapshotWithPlace> worldTop = new List<DataBaseManager.PlayerSnapshotWithPlace>();
    /// <summary> Список локальных игроков </summary>
    private static List<DataBaseManager.PlayerSnapshotWithPlace> localTop = new List<DataBaseManager.PlayerSnapshotWithPlace>();
    /// <summary> Список игроков в лиге </summary>
    private static List<DataBaseManager.PlayerSnapshotWithPlaceAndDelta> weekLeague = new List<DataBaseManager.PlayerSnapshotWithPlaceAndDelta>();

    /// <summary> Лидерборд к обновлению </summary>
    private static bool needRefresh = false;

    /// <summary> Тип лидерборда (локальный / мировой)</summary>
    private bool leaderboardLocal = false;
    /// <summary> Регион для локального лидерборда </summary>
    private static string localTopRegion = "";

    /// <summary> Место игрока в недельной лиге </summary>
    private static int playerPlaceInLeague = -1;
    /// <summary>
    /// Clears the shared caches, so every Init forces a fresh download; needRefresh is then turned
    /// off so Update does not redraw before Show picks a view.
    /// </summary>
    public override void Init()
    {
        base.Init();

        for (int i = 0; i < Tabs.Length; i++)
            Tabs[i].Init();
        Reset();
        needRefresh = false;
    }
    /// <summary>
    /// Static so other code can drop the cached lists without a window instance; the next Show or
    /// Update then fetches again.
    /// </summary>
    public static void Reset()
    {
        worldTop.Clear(); // сбрасыватель
        localTop.Clear();
        localTopRegion = "";
        weekLeague.Clear();
        needRefresh = true;
    }

    private void RefreshTabs()
    {
        // Appends "_short" to the league name to get a shorter localisation key for the tab label.
        WeekLeagueButtonText.text = Localizator.s(LeagueList.GetLeague(StaticData.PlayerParams.League).Name + "_short").ToUpper();

        for (int i = 0; i < Tabs.Length; i++)
        {
            // Only the tab whose index equals the current enum value is shown pressed; all others
            // are released.
            if (i != (int)currentType)
            {
                Tabs[i].SetRelease();
            }
            else
            {
                Tabs[i].SetPress();
            }
        }
    }

    /// <summary>
    /// Redraws the last selected view before the base screen becomes visible.
    /// </summary>
    public override void Show(object[] args = null)
    {
        Show(currentType);
        base.Show(args);
    }

    public void Show(int type)
    {
        Show((LeaderboardShowType)type);
    }

    /// <summary>
    /// Every switch, including the redraw from Update after a download, hides all rows first and
    /// logs an analytics event again.
    /// </summary>
    public void Show(LeaderboardShowType type)
    {
        currentType = type; // тип показа
        RefreshTabs(); // обновляет вкладки
        HideRows(); // скрываю строки
        SendAmplitude(); // отсылаю характеристики в аналитику
        switch (type) // тип 
        {
            case LeaderboardShowType.WeekLeague:
                ShowWeekLeague();// показываю лигу недели
                break;
            case LeaderboardShowType.ShortLeague:
                ShowShortLeague();// показываю короткие лиги 
                break;
            case LeaderboardShowType.Leaderboard:
                ShowLeaderboard();// показываю лидерборд
                break;
        }
    }

    // скрываем строку 
    public void HideRows()
    {
        TopLeaderboard.SetActive(false); // в мировом топе
        LeaderboardLeagueTop.gameObject.SetActive(false); // в топе лиги 
        Message.gameObject.SetActive(false); // в строке сообщений 
        PlayerBorder.gameObject.SetActive(false);//в сетке игрока
        for (int i = 0; i < PlayersRows.Count; i++)
        {
            PlayersRows[i].gameObject.SetActive(false); // в списке игроков 
        }
        for (int i = 0; i < RewardsRows.Count; i++)
        {
            RewardsRows[i].gameObject.SetActive(false); // в списке наград 
        }
    }

    // показать лигу недели
    private void ShowWeekLeague()
    {
        // Computed on each draw, so the countdown moves with synchronized time.
        var weekLeagueReset = NextWeekLeagueReset(); // сброс лидерборда недели 
        LeaderboardLeagueTop.Show(StaticData.PlayerParams.League, weekLeagueReset, "weekLeague_descr"); // показываю 

        // The weekly list is cached statically; an empty list means nothing has arrived yet, so a
        // fetch is started instead of drawing.
        if (weekLeague == null || weekLeague.Count == 0)//если лиги недели нет или она пуста 
        {
            Message.text = Localizator.s("connecting").ToUpper(); // показываю сообщение о подключении в верхний регист 
            Message.gameObject.SetActive(true); // показываю сообщение 
            ConnectingDots.SetActive(true); // показываю точечки загрузки 

            DataBaseManager.GetWeekLeague((columns, data) =>
            {
                // On a failed request the spinner and "connecting" message stay up and no redraw
                // is scheduled.
                if (columns == null || data == null)
                {
                    return; // закрываемся
                }

                weekLeague.Clear(); // сбрасываем недельную лигу  
                if (data.Count > 0) // если данные больше нуля
                {
                    for (int i = 0; i < data.Count; i++) // проход по данным лиги недели 
                    {
                        // Rows shorter than the column list are dropped so the snapshot
                        // constructor never reads past the row.
                        if (data[i].Length < columns.Length) // если строка короче списка колонок
                            continue; // пропускаем 
                        weekLeague.Add(new DataBaseManager.PlayerSnapshotWithPlaceAndDelta(columns, data[i])); // фиксируем лигу недели
                    }
                    weekLeague = weekLeague.OrderBy(x => x.Place).ToList(); // создаем недельнную лигу упорядоченно
                }
                // Set from the callback, which may run off the main frame loop; Update redraws the
                // screen on its next frame.
                needRefresh = true; // нужно обновление
            });
        }
        else // иначе 
        {
            // The list is already cached, so a pending redraw request is cancelled.
            needRefresh = false; // обновлять не нужно
            ConnectingDots.gameObject.SetActive(false); // скрываем точечки
            bool playerInWeekLeague = false; // игрок в недельной лиге не находится 
            for (int i = 0; i < weekLeague.Count; i++)// прохождение по данным недельной лиги 
            {
                if (weekLeague[i].ID == GameCenterManager.PlayerID) // если ID записи равен ID игрока
                {
                    playerInWeekLeague = true; // игрок в недельной лиге  да
                    break;// закрываемся
                }
            }
            // Without the player in the list no rows or reward bands are shown.
            if (!playerInWeekLeague)//если игрок не в недельной лиге 
            {
                Message.text = Localizator.s("not_in_weekleague");// показать сообщение не в неделе
                Message.gameObject.SetActive(true);// показать сообщение 
                return; // закрыть
            }
            Message.gameObject.SetActive(false); // в противном случае не показывать

            int siblingIndex = 0;// порядковый индекс строки 
            // Reward row 0 heads the list as the promotion band; its icon is the next league's.
            ShowLeagueReward(0, siblingIndex++); // показать награду за повышение
            // Demotion band starts 5 from the bottom but never above index 5. With 12 players it
            // sits before index 7; with 8 players it falls to 5 and the middle band is skipped.
            int demotionBorder = weekLeague.Count - 5;// граница понижения, длина лиги минус 5
            if (demotionBorder < 5)// если граница понижения меньше 5
                demotionBorder = 5; // равно 5
            for (int i = 0; i < weekLeague.Count; i++)// прохождение по данным лиги 
            {
                // The middle band (reward index 1) goes after the top five only when the demotion
                // band starts lower, so the two never stack.
                if (i == 5 && demotionBorder > 5)// если равно 5 и граница понижения больше 5
                {
                    ShowLeagueReward(1, siblingIndex++);// показать лигу награды  
                }
                if (i == demotionBorder)// если равно границе понижения
                {
                    ShowLeagueReward(2, siblingIndex++);// показать лигу награды 
                }
                var field = GetLeaderboardPlayerField(i);
                if (weekLeague[i].ID == GameCenterManager.PlayerID) // если ID записи равен ID игрока 
                {
                    field.Show(weekLeague[i].Place, weekLeague[i].DeltaExp, weekLeague[i], PlayerFieldColor, PlayerBorder); // показываю лигу недели массивом 
                    // Kept for the week_league_place field in analytics; stays -1 until the player
                    // is found.
                    playerPlaceInLeague = weekLeague[i].Place; // запоминаю место игрока в недельной лиге 
                }
                else // иначе 
                {
                    field.Show(weekLeague[i].Place, weekLeague[i].DeltaExp, weekLeague[i], DefaultFieldColor); // показываю недельную лигу массивом 
                }
                // The running sibling index puts reward rows between player rows in the order they
                // were shown.
                field.transform.SetSiblingIndex(siblingIndex++); // задаю порядок строки 
            }
        }
    }

    // показать короткую лигу
    private void ShowShortLeague()
    {
        // This view only shows a placeholder message and never loads data.
        Message.text = Localizator.s("commingsoon").ToUpper();
        Message.gameObject.SetActive(true);
        ConnectingDots.SetActive(false);
        needRefresh = false;
    }

    // показать общий лидерборд 
    private void ShowLeaderboard()
    {
        RefreshLeaderboardTabs();// обновляет табы лидерборда
        TopLeaderboard.SetActive(true);// показывает топ 

        // Without a player ID no ranking is requested.
        if (string.IsNullOrEmpty(GameCenterManager.PlayerID))// если строка игрока эмпти
        {
            Message.text = Localizator.s("notAutorized").ToUpper();// показать сообщение "не авторизован"
            Message.gameObject.SetActive(true);// показать строку  
            ConnectingDots.SetActive(false);// скрыть точечки 
        }
        else// иначе 
        {
            // The local list is reloaded when empty or when its region differs from the player's,
            // e.g. after a region change.
            if (leaderboardLocal && (localTop.Count == 0 || localTopRegion != StaticData.PlayerParams.Region) // если показ лидерборда равен true и список локальных игроков пуст или его регион не совпадает с регионом игрока
                || !leaderboardLocal && worldTop.Count == 0) // или показ лидерборда равен false и список игроков равен нулю 
            {
                Message.text = Localizator.s("connecting").ToUpper();// задать сообщение "подключение"
                Message.gameObject.SetActive(true);// показать строку сообщения
                ConnectingDots.SetActive(true);// показать точечки подключения 

                if (leaderboardLocal)// если показ лидерборда равен true
                {
                    DataBaseManager.GetTopLocal((columns, data) => // получить данные лидерборда по локальным данным 
                    {
                        if (columns == null || data == null)
                        {
                            return;// закрыть 
                        }

                        localTop.Clear();//удаляем список локальных игроков 
                        if (data.Count > 0) // если данных больше нуля
                        {
                            for (int i = 0; i < data.Count; i++)// проход по данным лидерборда 
                            {
                                // Incomplete rows are skipped so constructors read only existing
                                // cells.
                                if (data[i].Length < columns.Length)// если строка короче списка колонок 
                                    continue;// прерывание 
                                localTop.Add(new DataBaseManager.PlayerSnapshotWithPlace(columns, data[i]));// создание локального топа игроков 
                            }
                            localTop = localTop.OrderBy(x => x.Place).ToList();// упорядочить по месту 
                            // The region of the first row stands for the whole local list and is
                            // compared with the player's region next time.
                            if (localTop.Count > 0)
                                localTopRegion = localTop[0].PlayerParams.Region;// регион локального топа по первому игроку 
                        }
                        // An empty response leaves localTop empty, so the redraw requests again.
                        needRefresh = true;// обновить
                    });
                }
                else// иначе 
                {
                    DataBaseManager.GetTop((columns, data) => // вернет топ колонки и данные 
                    {
                        if (columns == null || data == null)
                        {
                            return;						// закрыть 
                        }

                        worldTop.Clear();// удалить список игроков
                        for (int i = 0; i < data.Count; i++)// проход по данным топа 
                        {
                            if (data[i].Length < columns.Length)//если длина массива меньше длины колонок
                                continue;// прерывание 
                            worldTop.Add(new DataBaseManager.PlayerSnapshotWithPlace(columns, data[i])); // добавление в список мира массива
                        }
                        worldTop = worldTop.OrderBy(x => x.Place).ToList();// упорядочить по месту список мирового топа
                        needRefresh = true;// нужно обновление 
                    });
                }
            }
            else // иначе 
            {
                needRefresh = false; // обновление не нужно
                ConnectingDots.SetActive(false);// скрывать точечки подключения
                // Rows beyond the list stay hidden from HideRows, so a shorter list leaves no old
                // rows visible.
                var topList = leaderboardLocal ? localTop : worldTop; // список верхний равен локальный топ если локальный и мировой топ 
                for (int i = 0; i < topList.Count; i++)// проход по верхнему списку 
                {
                    var field = GetLeaderboardPlayerField(i);// строка игрока 
                    if (topList[i].ID == GameCenterManager.PlayerID)// если ID записи равен ID игрока
                    {
                        field.Show(topList[i].Place, topList[i].Experience, topList[i], PlayerFieldColor, PlayerBorder); // показать список игрока места опыта и сетку 
                    }
                    else // иначе
                    {
                        field.Show(topList[i].Place, topList[i].Experience, topList[i], DefaultFieldColor);// показывать список игрока места опыта и сетку
                    }
                }
            }
        }
    }

    // получить поле игрока лидерборда
    private LeaderboardPlayer GetLeaderboardPlayerField(int index)
    {
        // Grows the pool one row at a time by cloning the first row; the index must not jump past
        // Count, and the list must hold at least one template row.
        if (PlayersRows.Count == index) // если размер массива игрока равен нашему индексу 
        {
            LeaderboardPlayer row = Instantiate(PlayersRows[0], PlayersRows[0].transform.parent); // создание новой строки по образцу первой 
            PlayersRows.Add(row); // добавить список игрока строкой 
            return row; // вернуться строкой 
        }
        else // иначе
        {
            return PlayersRows[index]; // вернуться игроком
        }
    }

    // получить поле награды лидерборда
    private LeaderboardReward GetLeaderboardRewardField(int index)
    {
        // Same pooling as player rows; reward rows 0 to 2 each keep their own object.
        if (RewardsRows.Count == index) // если список наград и индекс равные 
        {
            LeaderboardReward row = Instantiate(RewardsRows[0], RewardsRows[0].transform.parent); // создание новой строки по образцу первой 
            RewardsRows.Add(row); // добавить награды в список строкой 
            return row; // вернуться строкой 
        }
        else // иначе 
        {
            return RewardsRows[index]; // вернуться строкой 
        }
    }

    // показать лигу награды
    private void ShowLeagueReward(int index, int siblingIndex)
    {
        Sprite icon = null;
        // No icon is set for the top league's promotion row or the lowest league's demotion row.
        if (index == 0 && StaticData.PlayerParams.League + 1 < LeagueList.GetLeagueCount()) // если индекс равен нулю и следующая лига существует 
        {
            icon = LeagueList.GetLeague(StaticData.PlayerParams.League + 1).Icon; // иконка следующей лиги 
        }
        if (index == 2 && StaticData.PlayerParams.League > 0) // если индекс равен двум и лига игрока больше нулевой 
        {
            icon = LeagueList.GetLeague(StaticData.PlayerParams.League - 1).Icon; // иконка предыдущей лиги 
        }
        int xpBonus = 0; // необходимый бонус к опыту 
        int pcBonus = 0; // необходимый бонус к кредитам 
        // Row index is inverted for the lookup: row 0 asks for reward type 2, row 2 for type 0.
        var leagueTransfers = LeagueList.GetRewards(StaticData.PlayerParams.League, 2 - index); // получение списка наград лиги 
        for (int i = 0; i < leagueTransfers.Length; i++) // проход по наградам 
        {
            if (leagueTransfers[i].Type == PlayerInfo.Param.Experience) // если награда - опыт 
            {
                // Only experience and premium currency are summed; other reward types are not
                // shown.
                xpBonus += (int)leagueTransfers[i].Value;  // вычисление опыта 
            }
            else if (leagueTransfers[i].Type == PlayerInfo.Param.PremiumMoney) // если награда - кредиты 
            {
                pcBonus += (int)leagueTransfers[i].Value;// вычисление кредитов  
            }
        }
        var row = GetLeaderboardRewardField(index);// получаем строку награды 
        row.Show(icon, xpBonus, pcBonus);// показывам по иконке опыту и кредиту 
        row.transform.SetSiblingIndex(siblingIndex);// задаем порядок строки
    }

    // обновить табы лидерборда
    private void RefreshLeaderboardTabs()
    {
        LeaderboardWorldTab.Init();//инициализируем мировой топ 
        LeaderboardLocalTab.Init();// инициализируем локальный топ
        if (leaderboardLocal) // если показ лидерборда тру
        {
            LeaderboardWorldTab.SetRelease(); // отжимаем вкладку мирового топа
            LeaderboardLocalTab.SetPress(); // нажимаем вкладку локального топа 
        }
        else // иначе 
        {
            LeaderboardWorldTab.SetPress(); // нажимаем вкладку мирового топа 
            LeaderboardLocalTab.SetRelease();// отжимаем вкладку локального топа 
        }
    }

    // получить ближайший ресет  лиги недели
    public static DateTime NextWeekLeagueReset()
    {
        var date = SynchronizedTime.Time; // запись синхронизации времени, время 
        var now = date;
        // Rounds up to the next whole hour. At 14:25:30.400 it becomes 14:25:30.100, then
        // 14:26:00.100, then 15:00:00.100; the 100 ms remainder stays.
        date = date.AddMilliseconds(100 - date.Millisecond);// сброс миллисекунд
        date = date.AddSeconds(60 - date.Second);// сброс секунд 
        date = date.AddMinutes(60 - date.Minute);// сброс минут 
        // Before 03:00 on Monday the reset is the same day.
        if (date.DayOfWeek == DayOfWeek.Monday && now < date.Date.AddHours(3)) // если день равен понедельнику и часам меньше 3  
        {
            date = date.AddHours(3 - date.Hour); // сброс часов 
        }
        else // иначе 
        {
            // Days ahead are (7 - day) % 7 + 1. Sunday gives 1 and Monday after 03:00 gives 8
            // days; Tuesday at 15:00 gives 6*24 + 3 - 15 = 132 hours, landing on Monday 03:00.
            date = date.AddHours(((7 - (int)date.DayOfWeek) % 7 + 1) * 24 + 3 - date.Hour);// сброс дня часов 
        } 
        return date; // вернуть время 
    }

    // показать мировые лидеры
    public void ShowLeaderboardWorld()
    {
        leaderboardLocal = false;// ставим показ лидерборда на фальс 
        Show(currentType);// показываем тип 
    }

    public void ShowLeaderboardLocal()
    {
        leaderboardLocal = true;// показываем лидерборд тру 
        Show(currentType);// показываем тип
    }

    // обновить
    void Update()
    {
        // Redraw requests from download callbacks are done here once per frame; the flag is
        // cleared before Show so Show can raise it again.
        if (needRefresh) // если нужно обновление
        {
            needRefresh = false; // удалить обновление 
            Show(currentType);// показать тип
        }
    }

    // отсылка в аналитику
    private void SendAmplitude()
    {
        string type;
        switch (currentType)
        {
            case LeaderboardShowType.WeekLeague:  // если текущий тип равен лигу недели
                type = "week_league";// тип недельная лига
                break;
            case LeaderboardShowType.ShortLeague: // иначе если короткая лига 
                type = "short_league"; // тип короткая лига
                break;
            case LeaderboardShowType.Leaderboard: // иначе если лидерборд
                {
                    if (leaderboardLocal) // если показывается локальный лидерборд
                    {
                        type = "local"; // показываем типом локальный
                    }
                    else // иначе 
                    {
                        type = "global"; // показывать типом мировой 
                    }
                    break; // прервание 
                }
            // Only reached if an integer outside the enum was passed to Show(int).
            default: // стандартный тип равен пустоте 
                type = string.Empty;
                break;
        }
        var properties = new Dictionary<string, object>(); // свойства события 
        properties.Add("type", type); // отображать тип 
        properties.Add("battle_count", PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.DeathMatchStart)); // количество начатых боев 
        properties.Add("level", StaticData.PlayerParams.Level); // уровень игрока 
        properties.Add("name", StaticData.PlayerParams.Name); // имя со статикджета
        properties.Add("country", StaticData.PlayerParams.Region); // регион со статикджета
        properties.Add("league", StaticData.PlayerParams.League); // лига со статикджета 
        if (currentType == LeaderboardShowType.WeekLeague) // если тип равен типу недельной лиги
        {
            // Gives -1 until the weekly list has been drawn with the player in it.
            properties.Add("week_league_place", playerPlaceInLeague); // добавляем место игрока в недельной лиге 
        }
        Amplitude.Instance.logEvent("leaderboards_open", properties);// логгируем открытие лидерборда 
    }
}
