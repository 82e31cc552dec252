/*
 * Maps each stage-maker editing action to the block type, colour, effect and hit points it places
 * on the board. The table is one static dictionary, built on the first lookup through
 * GetConvertData, so every caller shares the same ConvertData instances.
 */
using System.Collections.Generic;
using UnityEngine;
namespace ProjectN.Game.StageMaker
{
    public class StageMakerActionProvider
    {
        /// <summary>
        /// A field an entry does not set keeps the constructor's value: type back, no effect,
        /// colour none, 1 hit point. Object initialisers run after this constructor, so each entry
        /// overrides only the fields it names.
        /// </summary>
        public class ConvertData
        {
            public Block.Types type;
            public Block.Colors color;
            public Block.Effects effect;
            public int hp;

            public ConvertData()
            {
                type = Block.Types.back;
                effect = Block.Effects.None;
                color = Block.Colors.none;
                hp = 1;
            }
        }

        static Dictionary<Actions, ConvertData> convertDataMap = null;
        /// <summary>
        /// Fills the shared map. Dictionary.Add throws on a key that is already present, so a call
        /// made after the map is filled fails on the first entry; GetConvertData calls this only
        /// while the map is null.
        /// </summary>
        public static void InitConvertDataMap()
        {
            if (convertDataMap == null)
            {
                convertDataMap = new Dictionary<Actions, ConvertData>();
            }

            convertDataMap.Add(Actions.back, new ConvertData()
            {
                type = Block.Types.back,
                hp = 1,
            });

            // 특수블럭 - 젤리
            convertDataMap.Add(Actions.jelly1, new ConvertData()
            {
                type = Block.Types.jelly,
                hp = 1,
            });

            // The jelly2 and rock2 entries differ from jelly1 and rock1 only by hp 2.
            convertDataMap.Add(Actions.jelly2, new ConvertData()
            {
                type = Block.Types.jelly,
                hp = 2,
            });

            // 특수블럭 - 록
            convertDataMap.Add(Actions.rock1, new ConvertData()
            {
                type = Block.Types.rock,
                hp = 1,
            });

            convertDataMap.Add(Actions.rock2, new ConvertData()
            {
                type = Block.Types.rock,
                hp = 2,
            });

            // 특수블럭 - 크림
            convertDataMap.Add(Actions.cream, new ConvertData()
            {
                type = Block.Types.cream,
                hp = 1,
            });

			convertDataMap.Add(Actions.ribbon, new ConvertData()
			{
				type = Block.Types.ribbon,
				hp = 1,
			});
			
			// 특수블럭 - 쵸코
			convertDataMap.Add(Actions.choco, new ConvertData()
			{
				type = Block.Types.choco,
				hp = 1,
			});

            // 특수블럭 - 폭발
            convertDataMap.Add(Actions.bomb, new ConvertData()
            {
                type = Block.Types.bomb,
                hp = 1,
            });

            // Rainbow is not a type of its own: it is a normal block with the Rainbow effect and
            // the any colour.
            convertDataMap.Add(Actions.rainbow, new ConvertData()
            {
                type = Block.Types.block,
                effect = Block.Effects.Rainbow,
                color = Block.Colors.any,
                hp = 1,
            });

            convertDataMap.Add(Actions.mousea, new ConvertData()
            {
                type = Block.Types.mouse,
                color = Block.Colors.a,
                hp = 1,
            });

            // The collection entries set only the type, so they take hp 1 from the constructor.
            convertDataMap.Add(Actions.collection1, new ConvertData()
            {
                type = Block.Types.collection1,
            });

            convertDataMap.Add(Actions.collection2, new ConvertData()
            {
                type = Block.Types.collection2,
            });

            convertDataMap.Add(Actions.a, new ConvertData()
            {
                type = Block.Types.block,
                color = Block.Colors.a,
                hp = 1,
            });

            convertDataMap.Add(Actions.b, new ConvertData()
            {
                type = Block.Types.block,
                color = Block.Colors.b,
                hp = 1,
            });

            convertDataMap.Add(Actions.c, new ConvertData()
            {
                type = Block.Types.block,
                color = Block.Colors.c,
                hp = 1,
            });

            convertDataMap.Add(Actions.d, new ConvertData()
            {
                type = Block.Types.block,
                color = Block.Colors.d,
                hp = 1,
            });

            convertDataMap.Add(Actions.e, new ConvertData()
            {
                type = Block.Types.block,
                color = Block.Colors.e,
                hp = 1,
            });


            // The auto and line entries also take hp 1 from the constructor.
            convertDataMap.Add(Actions.a_auto, new ConvertData()
            {
                type = Block.Types.block,
                effect = Block.Effects.Auto,
                color = Block.Colors.a,
            });

            convertDataMap.Add(Actions.a1, new ConvertData()
            {
                type = Block.Types.block,
                effect = Block.Effects.Line,
                color = Block.Colors.a,
            });

            convertDataMap.Add(Actions.b1, new ConvertData()
            {
                type = Block.Types.block,
                effect = Block.Effects.Line,
                color = Block.Colors.b,
            });
        }

        /// <summary>
        /// The lookup uses the indexer, so an action with no entry (for example notpass, warp or
        /// tutorial, which the map never adds) throws KeyNotFoundException. The returned object is
        /// the shared map entry, so changing it changes every later lookup.
        /// </summary>
        static public ConvertData GetConvertData(Actions action)
        {
            if (convertDataMap == null)
            {
                InitConvertDataMap();
            }

            return convertDataMap[action];
        }
    }
}
