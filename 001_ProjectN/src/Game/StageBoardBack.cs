/*
 * Builds the static board background for a stage as one batched tk2d mesh. CreateTable takes every
 * back cell from the stage's block list and uses AddBatchedSprite to add an outline sprite and a
 * back sprite for each. It then hands the list to the batcher, which builds it on the Background
 * layer without colliders.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace ProjectN.Game
{
    public class StageBoardBack : MonoBehaviour
    {
        public tk2dSpriteCollectionData spriteCollection;
        public tk2dStaticSpriteBatcher batcher;

        public void CreateTable(StageData data)
        {
            var list = new List<tk2dBatchedSprite>();

            //Outline부터 만든다
            foreach (var actionData in data.BlockList)
            {
                if (actionData.action == StageMaker.Actions.back)
                {
                    var col = actionData.col;
                    var row = actionData.row;
                    AddBatchedSprite(list, col, row, "outline");
                }
            }

            //그리고 배경을 그린다.
            foreach (var actionData in data.BlockList)
            {
                if (actionData.action == StageMaker.Actions.back)
                {
                    var col = actionData.col;
                    var row = actionData.row;
                    AddBatchedSprite(list, col, row, "back");
                }
            }

            // 실제 출력
            batcher.renderer.sortingLayerName = "Background"; // Background layer 에 출력
            batcher.renderer.sortingOrder = 1; // Background 바로 위에 출력

            batcher.batchedSprites = list.ToArray();
            batcher.SetFlag(tk2dStaticSpriteBatcher.Flags.GenerateCollider, false);
            // Build is called last, once the sprite array, sorting and collider flag are all in
            // place.
            batcher.Build();
        }

        public void AddBatchedSprite(List<tk2dBatchedSprite> list, int col, int row, string name)
        {
            var sprite = new tk2dBatchedSprite();
            var pos = BlockUtil.Unit2Pos(col, row);

            sprite.name = name;
            sprite.spriteCollection = spriteCollection;
            // Sprite ids are looked up as "block_" plus the name, so CreateTable's names become
            // block_outline and block_back.
            sprite.spriteId = spriteCollection.GetSpriteIdByName("block_" + name);
            sprite.position =  pos;
            sprite.relativeMatrix.SetTRS( pos, Quaternion.identity, Vector3.one );

            list.Add(sprite);
        }

    }
}
