/*
 * Names for the positions of the device's setup, parameter and live radio values, plus the stages
 * of a firmware update. Setup, Param and Radio count from zero with no explicit values, so each
 * member's number is its place in the list. The trailing Length member therefore equals the count
 * of entries above it: 62, 62 and 12. Inserting, removing or reordering a member shifts every
 * later number, and the numeric comments beside each member record the current positions.
 */
using System;

namespace Norremex.GH57.Struct
{
    /// <summary>
    /// Setup numbering is separate from Param numbering, so a Setup value must not be used as a
    /// Param position.
    /// </summary>
    public enum Setup : int
    {
        Version         , //  0
        Heli_Type       , //  1
        Ch_Number_Ale   , //  2
        Ch_Number_Ele   , //  3
        Ch_Number_Thr   , //  4
        Ch_Number_Rud   , //  5
        Ch_Number_Ger   , //  6
        Ch_Number_Pit   , //  7
        Ch_Number_Aux1  , //  8
        Ch_Number_Aux2  , //  9
        Mount_Type      , // 10
        Blade_Dir       , // 11
        Swash_Type      , // 12
        Pit_Dir         , // 13
        Servo_Rev_Ale   , // 14
        Servo_Rev_Ele   , // 15
        Servo_Rev_Pit   , // 16
        Subtrim_Ale     , // 17
        Subtrim_Ele     , // 18
        Subtrim_Pit     , // 19
        Swash_Trim_Ale  , // 20
        Swash_Trim_Ele  , // 21
        Swash_Trim_Pit  , // 22
        Pit_Scale       , // 23
        Cyclic_Scale    , // 24
        Half_Pwm_Serov  , // 25
        Servo_Rev_Rud   , // 26
        Rud_Llimit      , // 27
        Rud_Rlimit      , // 28
        Governor_Mode   , // 29
        Gear_Ratio      , // 30
        Min_Thr         , // 31
        Max_Thr         , // 32
        Ale_Ilimit      , // 33
        Ele_Ilimit      , // 34
        Ale_Limit       , // 35
        Ele_Limit       , // 36
        
        Receiver_Type   , // 37
        
        Collect_High_Scale, // 38
        Collect_Low_Scale , // 39

        Ale_High_Trim   , // 40
        Ale_Low_Trim    , // 41
        Ele_High_Trim   , // 42
        Ele_Low_Trim    , // 43
        Fail_Safe_Mode  , // 44
        Rud_Zero_Col    , // 45
        
        /// <summary>
        /// Temp0 to Temp15 take positions 46 to 61, sixteen slots that bring Length to 62.
        /// </summary>
        Temp0           , // 46
        Temp1           , // 47
        Temp2           , // 48
        Temp3           , // 49
        Temp4           , // 50
        Temp5           , // 51
        Temp6           , // 52
        Temp7           , // 53
        Temp8           , // 54
        Temp9           , // 55
        Temp10          , // 56
        Temp11          , // 57
        Temp12          , // 58
        Temp13          , // 59
        Temp14          , // 60
        Temp15          , // 61
        /// <summary>
        /// Length matches the member count only while every member above stays implicitly numbered.
        /// </summary>
        Length              // 62
    }
    
    /// <summary>
    /// Param shares names with Setup but not positions: Rud_Zero_Col is 22 here and 45 in Setup,
    /// and Version is 0 in both.
    /// </summary>
    public enum Param : int
    {
        Version                 , // 0
        Swash_Style             , // 1
        Swash_Agility           , // 2
        Swash_Gain              , // 3
        Swash_DeadBand          , // 4
        Ele_Pre_Comp            , // 5
        Heli_Size               , // 6
        Swash_Expo              , // 7
        Swash_Optimize_Flag     , // 8
        Ele_Optimize            , // 9
        Ale_Optimize            , // 10
        Yaw_Rate                , // 11
        Rud_Gain                , // 12
        Rud_Deadband            , // 13
        Rud_Acc                 , // 14
        Rud_P_Gain              , // 15
        Rud_I_Gain              , // 16
        Rud_Stop_Gain_A         , // 17
        Rud_Stop_Gain_B         , // 18
        Rud_Expo                , // 19
        Tail_Pit_Compensation   , // 20
        Tail_Cyclic_Compensation, // 21
        Rud_Zero_Col            , // 22
        Rud_Lock_Mode           , // 23
        Rud_Optimize_Flag       , // 24
        Rud_Optimize_A          , // 25
        Rud_Optimize_B          , // 26
        
        Governor_Gain           , // 27
        Runup_Speed_Limit       , // 28
        Runup_Speed_Enabled     , // 29

        Cyclic_Add              , // 30
        Collective_Dynamic      , // 31

        /// <summary>
        /// These two are 32 and 33 here but 10 and 11 in Radio, so the same name gives a different
        /// position in each enum.
        /// </summary>
        Vibration_Frequency     , // 32
        Vibration_Magnitude     , // 33

        /// <summary>
        /// Twenty-eight Temp slots, positions 34 to 61, bring Length to 62, the same count as
        /// Setup.
        /// </summary>
        Temp0                   , // 34
        Temp1                   , // 35
        Temp2                   , // 36
        Temp3                   , // 37
        Temp4                   , // 38
        Temp5                   , // 39
        Temp6                   , // 40
        Temp7                   , // 41
        Temp8                   , // 42
        Temp9                   , // 43
        Temp10                  , // 44
        Temp11                  , // 45
        Temp12                  , // 46
        Temp13                  , // 47
        Temp14                  , // 48
        Temp15                  , // 49
        Temp16                  , // 50
        Temp17                  , // 51
        Temp18                  , // 52
        Temp19                  , // 53
        Temp20                  , // 54
        Temp21                  , // 55
        Temp22                  , // 56
        Temp23                  , // 57
        Temp24                  , // 58
        Temp25                  , // 59
        Temp26                  , // 60
        Temp27                  , // 61
        Length
    }

    /// <summary>
    /// Radio lists eight channel names at 0 to 7 and four further readings at 8 to 11, so Length is
    /// 12.
    /// </summary>
    public enum Radio : int
    {
        Ail                     , // 0
        Ele                     , // 1
        Thr                     , // 2
        Rud                     , // 3
        Gear                    , // 4
        Pit                     , // 5
        Aux1                    , // 6
        Aux2                    , // 7

        Magnet_Detect           , // 8
        System_Voltage          , // 9
        Vibration_Frequency     , // 10
        Vibration_Magnitude     , // 11

        Length
    }

    /// <summary>
    /// UpdateState gives each member an explicit byte value from 0 to 4, so its numbers stay fixed
    /// even if members are reordered.
    /// </summary>
    public enum UpdateState: byte
    {
        Init = 0,
        Ready = 1,
        Updating = 2,
        Success = 3,
        Failed = 4
    }
}
