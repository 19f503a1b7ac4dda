/*
 * Keeps the cat's stage-select lines as comma-separated records and turns them into SerifData
 * objects the first time Data is read. Each record carries a world number, an inclusive window of
 * clear rates, and Japanese and English text; the stage-select cat picks among the records that
 * match the current world and rate. Indexes 0 to 48 belong to world 1 and 49 to 83 to world 2. The
 * parsed list is cached in a static field, so parsing runs once and every caller shares one list.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Static-only: the record strings and the cached list belong to the type, and no instance member
/// exists.
/// </summary>
public class StageSelectCatSerifData
{
    /// <summary>
    /// Each entry is "id,world,minOpen,maxOpen,Japanese,English". The English text, last, keeps
    /// its commas; the Japanese one may hold none. The id in field 0 is never read.
    /// </summary>
    public static string[] serifText = new string[]
    {
        "1,1,0,100,砂遊びって何で面白いのかにゃぁ…,Why is sandy playing fun?", //0
        "2,1,0,100,今日のご飯は何を食べようかにゃぁ,What shall we have for today's rice.",                        //1
        "3,1,0,100,空を飛ぶのはきもちいいにゃぁ,It is good to fly in the sky.",                              //2
        "4,1,0,100,今日も頑張ったにゃぁ,I also tried hard today.",                                           //3
        "5,1,0,100,だいぶ進んできたにゃ,It has advanced a lot.",                                            //4
        "6,1,0,100,明日の天気は晴れかにゃ？,Is the weather tomorrow sunny?",                                    //5
        "7,1,0,100,あんまり高く飛ぶと寒いにゃ,It is cold when it fly so high.",                                //6
        "8,1,0,100,お師匠様がくれたほうきは乗り心地がいいにゃぁ,The ride which your teacher gave me is comfortable to ride.",    //7
        "9,1,0,100,キミは何色のお花が好きにゃ？,What color flower do you like?",                                // 8
        "10,1,0,100,赤い木の実は酸っぱいにゃ,Red tree nuts are sour.",                                      //9
        "11,1,0,100,この丘は昼寝をするのに最適にゃ♪,This hill is perfect for taking a nap ♪",                 //10
        "12,1,0,100,雲を見てるとあっという間に時間がすぎるにゃ,When you are watching the clouds, time is too fast.",//11
        "13,1,0,100,うまくいっている時が\n見つめ直す最高のタイミングにゃ,The best timing to look back on when it is going well.",     //12
        "14,1,0,100,やり方を変えれば\nいつからでも挽回できるにゃ！,If you change the way you can recover from any time.",           //13
        "15,1,0,100,壊れてから直すより\n壊れにゃいようにするのが大事にゃ,It is important to make it better not to break before breaking.",//14
        "16,1,0,100,完成してしまうと\nその先を見る楽しみが無くなっちゃうにゃ？,If it completes it will not have fun of seeing the future?",//15
        "17,1,0,100,変わらにゃいものって\nなんだろうにゃ,I wonder what does not change.",                                    //16
        "18,1,0,100,イチゴとりんごは\nどっちが美味しいのだろうにゃ,Which strawberries and apples are delicious?",                         //17
        "19,1,0,100,遊びたい時は遊ぶにゃ,Play when you want to play.",                                      //18
        "20,1,0,100,たのしいにゃ！,Fun",                             //19
        "21,1,0,100,バブルはにゃにで\nできているのかにゃ,What is a bubble made of?",              //20
        "22,1,0,100,魔法の杖は万能にゃ！,Magic wand is versatile.",                                     //21
        "23,1,0,100,クリアできにゃいステージも\nアイテムを使ってゴリ押しにゃ！,Clear stages that can not be cleared using items.",//22
        "24,1,0,100,ここはあったかいにゃ,It's hot.",                                       //23
        "25,1,0,100,おやつの1週間分のスケジュールを作るにゃ！,Make a schedule for a week of snacks.",             //24
        "26,1,0,100,布団をかぶれば無敵にゃ,Invincible if you wear a futon.",                              //25
        "27,1,0,100,美味しいものは匂いも美味しそうだにゃ,The delicious one seems to smell the smell.",//26
        "28,1,0,100,字が綺麗だと勉強できそうに見えるにゃ,If the letter is beautiful, it looks like I can study.",          //27
        "29,1,0,100,正解があると思うから\n迷うのにゃ,Because I think that there is a correct answer, I get lost.",    //28
        "30,1,0,100,明日できることは\n明日までにやらにゃくていいにゃ,I will do tomorrow what I can do tomorrow.",//29
        "31,1,0,100,ねこも案外大変にゃ,Cats also unexpectedly tough.", //30
        "32,1,0,100,肉球がパンパンにゃー,Paw pans of meat balls.", //31
        "33,1,0,100,尻尾に感情が現れやすい\n体質にゃんだにゃ,Emotion is easy to appear on the tail.", //32
        "34,1,0,100,今日は箒の調子がいいみたいにゃ,Today I like the condition of the broom.", //33
        "35,1,0,100,みどり色っていやされるにゃ,It is healed with green color.", //34
        "36,1,0,100,とりあえず全ステージクリアしてから\n★★★を目指しても大丈夫にゃ！,It is okay even if you aim for ★ ★ ★ after clearing all stages for the time being.",//35
        "37,1,0,100,アイテムを作って\nステージで使うにゃ！,Create items and use them on stage.",//36
        "38,1,0,100,ダイヤを貯めてると\n使い時が分からにゃくなるにゃ,When you save diamonds you will not know when to use.",//37
        "39,1,0,100,植物は生き物にゃ？,Is the plant a living thing?",//38
        "40,1,0,100,よく寝るからねこって言うにゃ,Because I sleep well I say a cat.",//39
        "41,1,0,100,森ってにゃんだか気持ちいいにゃ！,It feels kind of like a forest.",//40
        "42,1,0,100,★★★をとるのは\nねこには難しいにゃ,It is hard for cats to take ★ ★ ★",//41
        "43,1,0,100,ねこも肩がこるにゃ,A cat also has shoulder",//42
        "44,1,0,100,風景を借りると書いて\n借景にゃ～♪,I like watching the landscape ♪",//43
        "45,1,0,100,ねこの手も借りたいにゃ～,busy!",//44
        "46,1,0,100,バブルを当てて壊れた木の実は\nスタッフがいただいてるにゃ,Tree nut Delicious",//45
        "47,1,0,100,森で遊ぶとたのしいにゃ,It's fun to play in the forest",//46
        "48,1,0,100,にゃんだか空気が変わってきたにゃ,Somehow the air has changed",//47
        "49,1,0,100,自然のきのこはにゃんで\n風味がなくならにゃいにゃ？,Natural mushrooms are tasty",//48
        "50,2,0,100,全てうまくいくことにゃんて、ないのにゃぁ,Nothing goes well at all", //49
        "51,2,0,100,変化を恐れるより\n変わらにゃいことを恐れるにゃ,Fear of not changing than fear of change",//50
        "52,2,0,100,この～木にゃんの木♪\n気になるにゃ～♪,♪",//51
        "53,2,0,100,この森のきのこは食べれるにゃ？,Can you eat this forest mushrooms?",//52
        "54,2,0,100,毒キノコかどうかは\n色では分からにゃいにゃ！,I do not know whether it is poison mushroom in color",//53
        "55,2,0,100,倒木はだいたい\n生き物の棲み家になってるにゃ,A fallen tree is roughly home to living creatures",//54
        "56,2,0,100,趣味はパズルにゃ,My hobbies are puzzles",//55
        "57,2,0,100,明日から運動をはじめるにゃ,I start exercising from tomorrow",//56
        "58,2,0,100,森がイキイキしてるにゃ,The forest is pretty",//57
        "59,2,0,100,にゃんだか毛並みが良くなってきたにゃ,Somehow the coat has become better",//58
        "60,2,0,100,森の木も世代交代しながら\n新しくなっているにゃ,Forest trees are also becoming new with changing generations",//59
        "61,2,0,100,きのこは自然の\nお掃除屋さんにゃんだにゃ,Mushrooms are a nature's cleaner",//60
        "62,2,0,100,昔からいる新種の植物にゃ,An old-fashioned new plant",//61
        "63,2,0,100,植物は好きかにゃ？,Do you like plants?",//62
        "64,2,0,100,魔法で木を生やすと\n不思議な木になるにゃ,Making a tree with magic makes it a magical tree",//63
        "65,2,0,100,この森はこれで完成にゃ！,This map is completed with this",//64
        "66,2,0,100,ちょうちょ！遊びたいにゃー,I want to play with a butterfly",//65
        "67,2,0,100,ねこは一日の70％を寝て過ごすのにゃ,The cat sleeps 70% of the day.",//66
        "68,2,0,100,眠い時は寝たら良いにゃ,I wish I could sleep when I am sleepy.",//67
        "69,2,0,100,そこら辺に生えているものは\n食べちゃダメにゃ,Do not eat anything growing around here.",//68
        "70,2,0,100,ねこのジャンプ力は身長の5倍らしいにゃ,The jumping power of a cat seems to be five times the height.",//69
        "71,2,0,100,夜更かしは\n明日から元気を前借りしているのにゃ,You stay up late, I'm renting you up from tomorrow.",//70
        "72,2,0,100,今日の曜日なんて気にしたら負けにゃ,If you care about today's day, please lose.",//71
        "73,2,0,100,借りたものは早めに返すのにゃ,I will return early what I borrowed.",//72
        "74,2,0,100,塊のバブルを落とすと爽快にゃ！,If you drop the bubble of the chunks you will be refreshed!",//73
        "75,2,0,100,ねこは肉球からしか汗をかかにゃいにゃ,The cat will sweat only from the meat ball.",//74
        "76,2,0,100,知らないきのこは食べちゃダメにゃ,Do not eat mushrooms that you do not know.",//75
        "77,2,0,100,日付が変わるまで起きてることに\n特別感が無くなったのは何歳のときにゃ？,What is happening until the date changes, when the special feeling disappears at what age? .",//76
        "78,2,0,100,暗いと瞳が大きくなるにゃ,The darker the eyes become when it is dark.",//77
        "79,2,0,100,ランキングで上位を狙うなら\nリセット直後がオススメにゃ！,If you aim at the top in the ranking, you should recommend immediately after reset!",//78
        "80,2,0,100,帽子にはこだわるタイプにゃ,I will stick to the hat type.",//79
        "81,2,0,100,ねこにも利き手があるにゃ,Neko has dominant hands too.",//80
        "82,2,0,100,家は暖かいから好きにゃー,I like the house because it is warm.",//81
        "83,2,0,100,魔法使いの世界は徒弟制度にゃ,The wizards world is an apprentice system.",//82
        "84,2,0,100,ねこにネギは食べさせちゃダメにゃ,Do not let cats eat leeks.",//83
    };

    /// <summary>
    /// Empty until the first read of Data; filled in place and never cleared afterwards.
    /// </summary>
    private static List<SerifData> data = new List<SerifData>();
    /// <summary>
    /// Returns the same list instance on every call, so a caller that adds to or removes from it
    /// changes what every other caller sees.
    /// </summary>
    public static List<SerifData> Data
    {
        get
        {
            // An empty list marks the records as not yet parsed. If serifText were empty, each
            // read would loop over nothing and return the empty list.
            if (data.Count == 0)
            {
                // Each record is parsed on its own. If one throws partway, the records already
                // added stay in the list, so the next read sees a non-empty list and does not
                // parse again.
                foreach (string item in serifText)
                {
                    string[] buf = item.Split(new char[] { ',' }, 6);
                    SerifData build = new SerifData();
                    // int.Parse throws FormatException when a numeric field is not an integer; the
                    // cat text later compares the world number with 1 or 2.
                    build.worldnum = int.Parse(buf[1]);
                    // minOpen and maxOpen bound the stage clear rate inclusively; every record
                    // here uses 0 to 100, so no rate in that range filters a line out.
                    build.minOpen = int.Parse(buf[2]);
                    build.maxOpen = int.Parse(buf[3]);
                    // The \n sequences in the literals are real newline characters, which the cat
                    // text counts so it can size its balloon by the longest line.
                    build.text = buf[4];
                    // Both texts later pass through string.Format, where a brace would be read as
                    // a format item; no record here contains one.
                    build.textEn = buf[5];
                    // Records are added in array order, so an index in Data matches the index
                    // noted after each literal.
                    data.Add(build);
                }
            }
            return data;
        }
    }
}
