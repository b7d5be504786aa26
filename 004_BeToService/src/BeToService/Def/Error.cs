/*
 * Error codes for bus replies; MainWindow sets operation_failed, value 5, when a task can't be
 * made.
 */
namespace BeToService.Def
{
    public enum Error
    {
        sucess,
        error_unknown,
        login_failed,
        no_transfer_info,
        no_result,
        operation_failed,
        item_exists,
        item_not_exists,
        invalid_param,
        no_permission,
    }
}
