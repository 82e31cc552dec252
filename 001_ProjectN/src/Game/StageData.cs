/*
 * Stage map data and how it is loaded. StageDataPackage holds each stage as a JSON string keyed by
 * id, together with the booster unlock levels. StageDataProvider loads the package from the
 * Map/map resource or from a given JSON string, and Get parses a stage's JSON on first request and
 * caches the result by id. StageData holds one stage's settings, with constructor defaults for
 * scores, end volume, bombs, mice and tutorials, and TutorialData describes one tutorial step. The
 * remaining converters move stage data between JSON and the stage-maker model.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using LanneRo.Convert;
using ProjectN.Game.StageMaker;

namespace ProjectN.Game
{
    //실제 게임 맵 구조
    public class StageDataPackage
    {
        /// <summary>
        /// Each value is a whole StageData in JSON, parsed only when Get first asks for that id.
        /// </summary>
        public Dictionary<int, string> Stages { get; set; }
        public int b1 { get; set; } // 부스터1 해금레벨
        public int b2 { get; set; } // 부스터2 해금레벨
        public int b3 { get; set; } // 부스터3 해금레벨
    }

    //실제 게임 맵 구조
    public class StageData
    { 
        public static int LastVersion = 1;

        public StageData()
        {
            // These defaults apply to every StageData built with this constructor. tutorials
            // starts as an empty list, while BlockList is left null.
            ScoreA = 4000;
            ScoreB = 5000;
            ScoreC = 6000;
            NumBlock = 3;
            EndVolume = 20;
            BombCount = 10;
            BombNumOnScreen = 3;
            MouseNum = 10;
            MouseNumMax = 10;
            MouseNumOnScreen = 3;
            MousePerTurn = 2;
            isTutorial = false;
            tutorials = new List<TutorialData>();
        }

        public int Version { get; set; }

        public bool NineByNine { get; set; }

		[Obsolete("사용하지 않음")]
        public EndTypes Endtype { get; set; }

        public int EndVolume { get; set; }

        public ModeTypes ModeType { get; set; }

        public int NumBlock { get; set; }

        public List<ActionData> BlockList { get; set; }

        public int ScoreA { get; set; }
        
        public int ScoreB { get; set; }
        
        public int ScoreC { get; set; }
        
        public int BombCount { get; set; }

        public int BombNumOnScreen { get; set; }

        public ModeDifficultys BombDifficulty { get; set; }

        public ModeDifficultys CreamDifficulty { get; set; }
        
        public int MouseNum { get; set; }
        
        public int MouseNumOnScreen { get; set; }
        
        public int MouseNumMax { get; set; }
        
        public int MousePerTurn { get; set; }
		
        public int Collect1Num { get; set; }
        
        public int Collect2Num { get; set; }
        
        public int CollectsNumOnScreen { get; set; }
        
        public int CollectsPerTurn { get; set; }

        public bool isTutorial { get; set; }

        public List<TutorialData> tutorials { get; set; }
    }

    public class TutorialData
    {
        public enum SkipTypes
        {
            /// <summary>
            /// Member order fixes the numeric values, so inserting or removing a member, including
            /// the obsolete arrow_ok, changes the value of every member after it.
            /// </summary>
            click,
            drag,
            arrow_block,
            arrow_boost1,
            arrow_boost2,
            arrow_boost3,
			[Obsolete]
            arrow_ok,
            arrow_turn
        }

        public enum FaceTypes
        {
            Happy,
            Brave,
            Sad
        }

        public SkipTypes skip { get; set; }

        public FaceTypes face { get; set; }

        public string content { get; set; }

        public string sprite { get; set; }

        public int windowH { get; set; }

        public List<ActionData> dragList { get; set; }

        public TutorialData()
        {
            // dragList starts as an empty list rather than null.
            dragList = new List<ActionData>();
        }
    }

    //주의! ConvertJson2StageData하고 ConvertStateData2Json은 Model에 직접 관련돼어있으므로 Model 정보 수정시 주의해서 수정!
    public static class StageDataProvider
    {
        public static StageDataPackage Package = null;

        private static Dictionary<int, StageData> CachedStagedatas;

        // 원본 데이터
        public static void Init(string json)
        {
            var resource = Resources.Load("Map/map") as TextAsset;

            Package = JsonConverter.ToObject<StageDataPackage>(resource.text);
        }
        public static void InitFromJson(string json)
        {
            Package = JsonConverter.ToObject<StageDataPackage>(json);
        }

        public static StageData Get(int id)
        {
            if (Package == null)
            {
                // If neither Init method has run, Get loads the package from the Map/map resource
                // on first use.
                var resource = Resources.Load("Map/map") as TextAsset;
                InitFromJson(resource.text);
            }

            if (CachedStagedatas == null)
            {
                CachedStagedatas = new Dictionary<int, StageData>();
            }

            StageData stageData = null;
            // A missing id is cached too, as null, so later calls for that id return null without
            // looking it up again.
            var existsCache = CachedStagedatas.TryGetValue(id, out stageData);
            if (existsCache == false)
            {
                stageData = GetInner(id);
                // Every caller of an id gets the same StageData instance, so a change made to it
                // is seen by later Get calls.
                CachedStagedatas[id] = stageData;
            }

            return stageData;
        }


        private static StageData GetInner(int id)
        {
            var json = string.Empty;
            if (Package.Stages.TryGetValue(id, out json))
            {
                return JsonConverter.ToObject<StageData>(json);
            }
            return null;
        }

        public static List<int> BoostUnlockLevels()
        {
            // Always three entries, in b1, b2, b3 order.
            return new List<int>() { Package.b1, Package.b2, Package.b3 };
        }

        public static StageData ConvertJson2StageData(string json)
        {
            StageData data = JsonConverter.ToObject<StageData>(json);

            // Data saved with Endtype Time is rewritten to a turn end type in time mode, so later
            // code only needs ModeType to pick out time stages.
            if( data.Endtype == EndTypes.Time ) {
                data.Endtype = EndTypes.Turn;
                data.ModeType = ModeTypes.Time;
            }
            
            return data;
        }

        public static string ConvertStateData2Json(StageData data)
        {
            return JsonConverter.ToJSON(data);
        }

        public static StageData ConvertModel2StageData(StageMakerViewModel model)
        {
            // The model's own data object is changed and returned, not a copy.
            var data = model.data;
            // Tiles come before warps in BlockList, and each becomes a new ActionData holding only
            // col, row and action.
            data.BlockList = model.tileList.Concat(model.warpList).Select(x => new ActionData
            {
                col = x.col,
                row = x.row,
                action = x.action,
            }).ToList();

            data.tutorials.ForEach(t => {
                // Removing \r turns Windows line endings into plain newlines.
                t.content = t.content.Replace("\r", string.Empty);
            });

            return data;
        }

        public static void ConvertStageData2Model(StageMaker.StageMaker stage, StageData data, StageMakerViewModel model)
        {
            model.ClearView();
            model.data = data;
            model.UpdateMapSize();
            
            // After the view is cleared and resized, each block is replayed as a stage-maker
            // action at its cell, in list order.
            data.BlockList.ForEach(t => {
                stage.RunAction(t.col, t.row, t.action);
            });
        }
    }
}
