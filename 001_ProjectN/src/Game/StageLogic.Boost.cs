using System.Collections;
using UnityEngine;
using ProjectN.Game.Logic;
using static ProjectN.Consts;

namespace ProjectN.Game
{
    public partial class StageLogic
    {
        ////////
        // 부스트 아이템 초기화
        public void InitBoost(Consts.ITEM_TYPE type, System.Action OnSelect)
        {
            boostLogic.InitBoost(type, OnSelect);
        }

        // 부스트 아이템을 통해 자동 매치나 인게임에서 드래그 확장 기능을 실행 시킬 수 있는지?
        public bool TryBoost()
        {
            return boostLogic.TryBoost();
        }

        // 부스트 로직 실행, 별로 여유있는 함수 이름은 아니지만, RuneBoostLogic() 보다는 낫다고 생각해서 이렇게 함.
        public void RunBoost()
        {
            StartCoroutine(BoostLogic());
        }

        // 부스트 로직
        private IEnumerator BoostLogic()
        {
            InputLock = true;

            IEnumerator logic = boostLogic.GetBoostLogic();

            if (logic != null)
            {
                yield return StartCoroutine(logic);

                // 리젠
                yield return regenLogic.RunRegen();

                // 4 combine
                do
                {
                    isCombine = false;
                    yield return StartCoroutine(CombineBlocks4());
                    yield return regenLogic.RunRegen();
                }
                while (isCombine);

                bool isEnd = Achieved(state) || Fail(state);

                if (!isEnd)
                {
                    // 재배치
                    // 매치가 끝나거나 해서 매치 가능한 블록이 없는가
                    if (state.EndRemainVolume > 0 && relocationLogic != null && relocationLogic.NeedRelocation())
                    {
                        yield return relocationLogic.RunRelocation();
                    }

                    if (relocationLogic != null)
                    {
                        if (relocationLogic.NeedRelocation())
                        {
                            state.isNoMoreDrag = true;
                        }
                    }
                }
            }

            InputLock = false;
        }

        // 부스터 아이템의 효과 종료 혹은 무시
        public void EndBoost()
        {
            boostLogic.EndBoost();
        }
    }
}
